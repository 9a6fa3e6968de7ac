/*
 * Declares the Error page component, which the router matches at the /Error path, with no members.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
namespace BelmeLix.Web.Components.Pages
{
    [Route("/Error")]
    public partial class Error : ComponentBase
    {
    }
}
