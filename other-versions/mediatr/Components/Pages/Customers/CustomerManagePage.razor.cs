/*
 * Backs a page with two routes: the create route has no id, and the manage route carries an
 * integer id. When an id is present, the page loads that customer and copies its fields into an
 * update request for the form to edit. With no id, or when the lookup returns null, model keeps
 * whatever value it already had.
 */
using BelmeLix.Application.Common.Interfaces.Customer;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Contracts.CustomerLegacy.Requests;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using System.Web;

namespace BelmeLix.Web.Components.Pages.Customers
{
    [Authorize]
    [Route("/vytvorit-zakaznika")]
    [Route("/spravovat-zakaznika/{customerId:int}")]
    public partial class CustomerManagePage : ComponentBase
    {
        /// <summary>
        /// Nullable because the create route has no id segment; the :int route constraint means any
        /// bound value is an integer.
        /// </summary>
        [Parameter]
        public int? customerId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            if (customerId is not null)
            {
                // Value cannot throw here because of the null check above; the ! only suppresses
                // the nullable-analysis warning.
                var customer = await _customerService.GetCustomerAsync(customerId!.Value);
                if(customer is not null)
                {
                    // Copies the loaded customer field by field into the request. A field added to
                    // either type must also be added here, or it will not be carried into the
                    // form.
                    model = new CustomUpdateRequest
                    {
                        IsArchived = customer.IsArchived,
                        FirstName = customer.FirstName,
                        LastName = customer.LastName,
                        BirthDate = customer.BirthDate,
                        Email = customer.Email,
                        PhoneNumber = customer.PhoneNumber,
                        PassportNumber = customer.PassportNumber,
                        IcoId = customer.IcoId,
                        HasIcoId = customer.HasIcoId,
                        DieDate = customer.DieDate,
                        BirthNumber = customer.BirthNumber,
                        ExtraSkeys = customer.ExtraSkeys,
                        Nationality = customer.Nationality,
                        CompanyId = customer.CompanyId,
                        HsId = customer.HsId,
                        Language = customer.Language,
                        Note = customer.Note
                    };
                }
            }
        }
    }
}
