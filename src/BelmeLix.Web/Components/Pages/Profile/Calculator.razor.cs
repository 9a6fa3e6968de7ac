/*
 * Declares a routable page at /kalkulacka whose class adds no parameters, state or lifecycle
 * logic.
 */
using BelmeLix.Application.Models;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Web.ViewModels.Calculator;
using BelmeLix.Web.ViewModels.Reservation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Web.Components.Pages.Profile;

[Route("/kalkulacka")]
public partial class Calculator : ComponentBase {}
