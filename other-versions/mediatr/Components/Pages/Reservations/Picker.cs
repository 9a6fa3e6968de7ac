/*
 * Date picker parameters: a callback that receives the chosen date or null, and a list of dates to
 * disable.
 */
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Reservations
{
    public class Picker : ComponentBase
    {
        [Parameter] public EventCallback<DateTime?> OnDateSelected { get; set; }
        [Parameter] public List<DateTime> DisableDates { get;set; }
    }
}
