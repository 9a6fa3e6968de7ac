/*
 * Serves both customer creation and editing: only the edit route supplies customerId, and only
 * then is an existing customer loaded.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels.Customer;
using Microsoft.AspNetCore.Components;
using System;

namespace BelmeLix.Web.Components.Pages.Customers
{
    [Route("/spravovat-zakaznika/{customerId:int}")]
    [Route("/vytvorit-zakaznika")]
    public partial class CustomerManagePage: Microsoft.AspNetCore.Components.ComponentBase
    {
        [Parameter]
        public int? customerId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            if (customerId is not null)
            {
                // The loaded data is mapped onto the current customer object, which the call
                // returns.
                customer = mapper.Map(await mediator.Send(new GetCustomerDetailQuery(customerId)), customer);
            }
        }
    }
}
