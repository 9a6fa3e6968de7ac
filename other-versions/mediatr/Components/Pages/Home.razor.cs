/*
 * Defines the home page component, routed at the site root and marked to require authorization,
 * with a private CalendarDay type that holds one calendar cell's date and flags.
 */
using System;
using System.Runtime.CompilerServices;
using BelmeLix.Application.Queries.Bookings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Http;

namespace BelmeLix.Web.Components.Pages
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/")]
    public class Home : ComponentBase
    {
        /// <summary>
        /// Its four properties are independent settable values.
        /// </summary>
        private class CalendarDay
        {
            public DateTime Date { get; set; }

            public bool IsToday { get; set; }

            public bool IsSelected { get; set; }

            public bool HasBookings { get; set; }
        }
    }
}
