/*
 * Date-picker parameters: a callback for the chosen date, possibly null, and dates to disable.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.Reservations;

public partial class Picker : ComponentBase
{
    [Parameter]
    public EventCallback<DateTime?> OnDateSelected { get; set; }

    [Parameter] 
    public List<DateTime> DisableDates { get; set; }
}
