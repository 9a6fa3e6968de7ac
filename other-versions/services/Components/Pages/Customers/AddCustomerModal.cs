/*
 * Modal that saves a new customer from its form, reads it back and passes it to the parent before
 * asking the parent to close it.
 */
using BelmeLix.Application.ViewModels.Customer;

namespace BelmeLix.Web.Components.Pages.Customers
{
    public partial class AddCustomerModal : Microsoft.AspNetCore.Components.ComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public bool IsVisible { get; set; }

        [Microsoft.AspNetCore.Components.Parameter]
        public Microsoft.AspNetCore.Components.EventCallback<bool> OnClose { get; set; }

        [Microsoft.AspNetCore.Components.Parameter]
        public Microsoft.AspNetCore.Components.EventCallback<CustomerViewModel> OnCustomerAdded { get; set; }

        async Task SubmitForm()
        {
            await mediator.Send(customer.ToAddCommand());

            // The saved customer is fetched again by its ICO, so the parent receives the record as
            // stored rather than the form values.
            var createdCustomer = await mediator.Send(new GetCustomerDetailQuery(customer.ICO));

            await OnCustomerAdded.InvokeAsync(createdCustomer);
            await CloseModal();
        }

        async Task CloseModal()
        {
            await OnClose.InvokeAsync(false);
        }
    }
}
