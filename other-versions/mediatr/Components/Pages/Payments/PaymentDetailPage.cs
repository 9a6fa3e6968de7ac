/*
 * Shows one payment. Once HandleBreadcrumbRequest allows it, the payment is fetched by the GUID
 * from the route, and only a successful lookup sets a trail ending in that payment's detail entry.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.Features.Payments.Queries.GetPaymentById;
using Microsoft.AspNetCore.Components;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Payments;

[Authorize]
[Route("/platba/{Id:guid}")]
public partial class PaymentDetailPage : ComponentBase
{
    /// <summary>
    /// Bound from the route, where the :guid constraint lets only well-formed GUIDs reach this
    /// page, so no parsing is needed.
    /// </summary>
    [Parameter]
    public Guid Id { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        SignificantLoading++;
        
        bool result = await HandleBreadcrumbRequest();
        if (!result)
            return;
        
        var request = new GetPaymentByIdRequest
        {
            PaymentId = Id
        };
        var response = await Mediator.Send(request);
        if(!response.IsSucceeded)
        {
            SignificantLoading--;
            return;
        }

        BreadcrumbHandler.Paths = new List<string>()
        {
            Routes.Home,
            Routes.Payment,
            string.Format(Routes.FromRouteDetail, Id)
        };
        
        SignificantLoading--;
    }
}
