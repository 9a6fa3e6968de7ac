using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Res = BelmeLix.Web.Resources.Components.Pages.Profile.AdminSettingPage;

namespace BelmeLix.Web.Components.Pages.Profile;

[Authorize(Roles = "Admin")]
[Route("/admin-nastaveni")]
public partial class AdminSettingPage : ComponentBase
{
}
