/*
 * Code-behind for a customer-adding dialog: the parent decides whether it shows, and receives a
 * close callback and the added customer as a CustomerViewModel.
 */
using BelmeLix.Application.Common.Interfaces.Customer;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Contracts.CustomerLegacy;
using BelmeLix.Contracts.CustomerLegacy.Requests;
using BelmeLix.Contracts.CustomerLegacy.Responses;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace BelmeLix.Web.Components.Pages.Customers;

public partial class AddCustomerModal : ComponentBase
{
    /// <summary>
    /// Defaults to false, so the dialog starts hidden unless the parent binds a value.
    /// </summary>
    [Parameter]
    public bool IsVisible { get; set; } = false;
    
    [Parameter]
    public EventCallback<bool> OnClose { get; set; }

    [Parameter]
    public EventCallback<CustomerViewModel> OnCustomerAdded { get; set; }
}
