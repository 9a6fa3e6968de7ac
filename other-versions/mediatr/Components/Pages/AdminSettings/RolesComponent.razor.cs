/*
 * Loads roles through the role service rather than the admin settings service, once at first
 * initialization.
 */
using BelmeLix.Application.ViewModels.AdminSettings;
using BelmeLix.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class RolesComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Not reloaded when parameters change afterwards.
            roles = await _roleService.getAllRolesAsync();
        }
    }
}
