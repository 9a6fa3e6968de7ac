using BelmeLix.Application.Repositories.Employee;
using BelmeLix.Application.Repositories.Room;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Res = BelmeLix.Web.Resources.Components.Pages.Profile.Calculator;

namespace BelmeLix.Web.Components.Pages.Profile;

[Authorize]
[Route("/kalkulacka")]
public partial class Calculator : ComponentBase
{
}
