/*
 * Backs a customer detail page. The route Id loads one customer on initialization, and the delete
 * action asks for confirmation in a modal before deleting that customer and returning to the
 * customer list.
 */
using BelmeLix.Application.Common.Interfaces.Customer;
using BelmeLix.Application.ViewModels.Customer;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using System;
using System.Security.Claims;
using System.Threading.Tasks;

namespace BelmeLix.Web.Components.Pages.Customers
{
    [Authorize]
    [Route("/zakaznik/{Id:int}")]
    public partial class CustomerDetailPage : ComponentBase
    {
        [Parameter]
        public int Id { get; set; }

        /// <summary>
        /// async void: nothing awaits this handler, so callers see neither its completion nor its
        /// exceptions.
        /// </summary>
        private async void DeleteClick()
        {
            var result = await _modalService.ShowDeleteCustomerModal(["Confirm", "Decline"]);
            if (result)
            {
                // If the load returned null, a confirmed delete does nothing and the page stays
                // where it is.
                if(customer is not null)
                {
                    await _customerService.DeleteCustomerAsync(customer.CustomerId);
                    _navigationManager.NavigateTo("/zakaznici");
                }
            }
        }

        /// <summary>
        /// Runs once per component instance, so navigating to another Id within the same instance
        /// does not reload customer.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            customer = await _customerService.GetCustomerAsync(Id);
        }
    }
}
