/*
 * Customer list page that loads the customers with a single query when it initializes, for the
 * page to display.
 */
using BelmeLix.Application.ViewModels.Customer;

namespace BelmeLix.Web.Components.Pages.Customers
{
    [Microsoft.AspNetCore.Components.Route("/zakaznici")]
    public partial class CustomerPage: Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            customers = await mediator.Send(new GetAllCustomersQuery());
        }
    }
}
