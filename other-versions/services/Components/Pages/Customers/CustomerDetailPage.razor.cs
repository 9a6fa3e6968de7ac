/*
 * Loads one guest and their reservation history for the detail page, both looked up by the integer
 * Id taken from the route.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Customer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Customers;

[Route("/zakaznik/{Id:int}")]
public partial class CustomerDetailPage
{
    [Parameter]
    public int Id { get; set; }

    /// <summary>
    /// Runs once per component instance and awaits the two calls in turn, fetching the customer
    /// first and then their reservations with the same Id.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        CustomerViewModel = await CustomersApi.GetByIdAsync(Id);
        ReservationList = await ReservationsApi.GetAllForCustomerAsync(Id);
    }
}
