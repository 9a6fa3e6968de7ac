/*
 * Lists payments behind sign-in: it raises SignificantLoading, asks HandleBreadcrumbRequest
 * whether to continue, and then sets a two-step trail.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Payments;

[Authorize]
[Route("/platby")]
public partial class PaymentPage : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        // SignificantLoading is used as a count rather than a flag, so loads that overlap each add
        // and remove their own step.
        SignificantLoading++;

        bool result = await HandleBreadcrumbRequest();
        if (!result)
            return;
        
        BreadcrumbHandler.Paths = new List<string>()
        {
            Routes.Home,
            Routes.Payment
        };
        
        SignificantLoading --;
    }
}
