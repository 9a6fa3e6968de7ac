/*
 * Backs the customer list page, which requires an authenticated user and loads the customers
 * returned by the service when the component first initializes.
 */
using BelmeLix.Application.Common.Interfaces.Customer;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Contracts.CustomerLegacy;
using BelmeLix.Contracts.CustomerLegacy.Responses;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Routing;

namespace BelmeLix.Web.Components.Pages.Customers
{
    [Authorize]
    [Route("/zakaznici")]
    public partial class CustomerPage : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Fetched only during initialization, so the list does not refresh until the component
            // is created again.
            customers = await _customerService.GetCustomersAsync();
        }
    }
}
