using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Profile;

/// <summary>
/// Code-behind komponenta pro stránku administrátorského nastavení.
/// </summary>
[Authorize(Roles = "Admin")]
[Route("/admin-nastaveni")]
public partial class AdminSettingPage : ComponentBase;
