/*
 * Serves both editing and creating a payment, and picks the case by which route value is bound. A
 * payment id loads that payment and maps it to an update request. An invoice id builds a trail
 * through that invoice's detail, and with neither value the page gets the plain create trail.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.Features.Payments.Commands.CreatePayment;
using BelmeLix.Application.Features.Payments.Commands.UpdatePayment;
using BelmeLix.Application.Features.Payments.Queries.GetPaymentById;
using Microsoft.AspNetCore.Components;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Payments;

[Authorize]
[Route("/spravovat-platbu/{paymentId}")]
[Route("/vytvorit-platbu/{invoiceId:int}")]
[Route("/vytvorit-platbu")]
public partial class PaymentManagePage : ComponentBase
{
    [Parameter] public string? paymentId { get; set; }
    [Parameter] public int? invoiceId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The manage route puts no type constraint on this segment, so Guid.Parse below throws if
        // the segment is not a GUID.
        if (paymentId != null)
        {
            SignificantLoading++;
            var request = new GetPaymentByIdRequest
            {
                PaymentId = Guid.Parse(paymentId)
            };
            var response = await Mediator.Send(request);
            // On a failed lookup the counter is lowered and no breadcrumb is assigned, so whatever
            // trail was set before stays.
            if (!response.IsSucceeded)
            {
                SignificantLoading--;
                return;
            }

            viewModel = Mapper.Map<UpdatePaymentRequest>(response.Value);
            BreadcrumbHandler.Paths = new List<string>()
            {
                Routes.Home,
                Routes.Payment,
                string.Format(Routes.FromRouteManageItems, paymentId)
            };
            SignificantLoading--;
        }
        else if (invoiceId != null)
        {
            // Example: invoiceId 7 gives Home, Invoice, the detail route formatted with 7, and the
            // create-payment route formatted with 7.
            BreadcrumbHandler.Paths = new List<string>()
            {
                Routes.Home,
                Routes.Invoice,
                string.Format(Routes.FromRouteDetail, invoiceId),
                string.Format(Routes.FromRouteCreatePayment, invoiceId)
            };
        }
        else
        {
            BreadcrumbHandler.Paths = new List<string>()
            {
                Routes.Home,
                Routes.Payment,
                Routes.PaymentCreate
            };
        }

        await base.OnInitializedAsync();
    }
}
