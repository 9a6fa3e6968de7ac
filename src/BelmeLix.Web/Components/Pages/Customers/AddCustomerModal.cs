/*
 * Shows a modal form for entering a new customer, built by hand with RenderTreeBuilder.
 * BuildRenderTree renders nothing while IsVisible is false; otherwise it wraps the fields in an
 * EditForm bound to the single CustomerFormViewModel held in the field customer. AddTextField and
 * AddDateField each emit one labelled input whose setter writes straight back into that model. A
 * valid submit passes the model to CustomerService.CreateCustomer, looks the record up by the
 * model's Id, maps it to CustomerViewModel for OnCustomerAdded, then resets the model and raises
 * OnClose.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Customer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace BelmeLix.Web.Components.Pages.Customers
{
	/// <summary>
	/// The nested attribute at the end of the class supplies RenderMode.InteractiveServer, so the
	/// click and submit handlers run on the server.
	/// </summary>
	[AddCustomerModal.InteractiveServerRenderMode]
	public class AddCustomerModal : ComponentBase
	{
		[Inject] private IMapper _mapper { get; set; } = null;
		[Inject] private CustomerService CustomerService { get; set; } = null;

		[Parameter] public bool IsVisible { get; set; }
		/// <summary>
		/// Both Close and HandleValidSubmit raise this with false. The component never changes
		/// IsVisible itself, so the modal only hides if the parent reacts to this callback.
		/// </summary>
		[Parameter] public EventCallback<bool> OnClose { get; set; }
		[Parameter] public EventCallback<CustomerViewModel> OnCustomerAdded { get; set; }

		/// <summary>
		/// This model lives as long as the component and is reset only after a save. Values
		/// entered earlier stay in the fields when the form is closed and shown again.
		/// </summary>
		CustomerFormViewModel customer = new CustomerFormViewModel();

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Leaving the render tree empty removes the EditForm. Showing the modal again creates
			// a fresh form and EditContext, so earlier validation messages are gone even though
			// the model's values remain.
			if (!IsVisible)
			{
				return;
			}

			builder.OpenComponent<EditForm>(0);
			builder.AddComponentParameter(1, "Model", customer);
			builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
			// The lambda ignores the EditContext argument and returns BuildFormContent as the
			// fragment. Fields reach the model through their own closures, not through the
			// context.
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
			builder.CloseComponent();
		}

		private void BuildFormContent(RenderTreeBuilder builder)
		{
			// The validator applies the model's data annotations to the form's EditContext, so
			// OnValidSubmit only fires once they pass. The summary is emitted before the modal
			// div, outside the dialog markup.
			builder.OpenComponent<DataAnnotationsValidator>(0);
			builder.CloseComponent();
			builder.OpenComponent<ValidationSummary>(1);
			builder.CloseComponent();

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "modal fade " + (IsVisible ? "show" : ""));
			builder.AddAttribute(4, "tabindex", "-1");
			// The inline display and the semi-transparent background draw the dimmed overlay,
			// because no separate backdrop element is rendered.
			builder.AddAttribute(5, "style", "display:" + (IsVisible ? "block" : "none") + "; background-color: rgba(0,0,0,0.5); z-index: 1050;");
			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "modal-dialog modal-lg");
			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "modal-content");

			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "modal-header");
			builder.AddMarkupContent(12, "<h5 class=\"modal-title\">Přidat zákazníka</h5>");
			builder.OpenElement(13, "button");
			builder.AddAttribute(14, "type", "button");
			builder.AddAttribute(15, "class", "btn-close");
			// The header cross and the footer button both call Close, which only raises OnClose
			// and leaves the entered values in the model.
			builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			builder.AddAttribute(17, "aria-label", "Zavřít");
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(18, "div");
			builder.AddAttribute(19, "class", "modal-body");
			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "row");
			// Each helper call opens its own region, so the numbers 22 to 36 must stay distinct
			// constants. That lets the diff match every field across renders while the inner
			// sequence numbers restart at 0.
			AddTextField(builder, 22, "col-md-6 mb-3", "Jméno", customer.FirstName, value => customer.FirstName = value, () => customer.FirstName);
			AddTextField(builder, 23, "col-md-6 mb-3", "Příjmení", customer.LastName, value => customer.LastName = value, () => customer.LastName);
			AddTextField(builder, 24, "col-md-6 mb-3", "Číslo dokladu", customer.DocumentNumber, value => customer.DocumentNumber = value, () => customer.DocumentNumber);
			// The date fields bind non-nullable DateTime, so an untouched field shows whatever
			// value the model was constructed with.
			AddDateField(builder, 25, "Datum vydání", customer.DateOfIssue, value => customer.DateOfIssue = value, () => customer.DateOfIssue);
			AddDateField(builder, 26, "Datum expirace", customer.DateOfExpiry, value => customer.DateOfExpiry = value, () => customer.DateOfExpiry);
			AddDateField(builder, 27, "Datum narození", customer.DateOfBirth, value => customer.DateOfBirth = value, () => customer.DateOfBirth);
			AddTextField(builder, 28, "col-md-6 mb-3", "Místo narození", customer.PlaceOfBirth, value => customer.PlaceOfBirth = value, () => customer.PlaceOfBirth);
			AddTextField(builder, 29, "col-md-6 mb-3", "Rodné číslo", customer.PersonalIdentificationNumber, value => customer.PersonalIdentificationNumber = value, () => customer.PersonalIdentificationNumber);
			AddTextField(builder, 30, "col-md-6 mb-3", "Národnost", customer.Nationality, value => customer.Nationality = value, () => customer.Nationality);
			AddTextField(builder, 31, "col-md-6 mb-3", "Telefon", customer.Phone, value => customer.Phone = value, () => customer.Phone);
			// Only Email passes an input type; the other fields omit the attribute and the browser
			// treats them as plain text.
			AddTextField(builder, 32, "col-md-6 mb-3", "Email", customer.Email, value => customer.Email = value, () => customer.Email, "email");
			AddTextField(builder, 33, "col-md-6 mb-3", "Adresa", customer.Address, value => customer.Address = value, () => customer.Address);
			AddTextField(builder, 34, "col-md-4 mb-3", "Město", customer.City, value => customer.City = value, () => customer.City);
			AddTextField(builder, 35, "col-md-4 mb-3", "Země", customer.Country, value => customer.Country = value, () => customer.Country);
			AddTextField(builder, 36, "col-md-4 mb-3", "PSČ", customer.PostalCode, value => customer.PostalCode = value, () => customer.PostalCode);
			builder.CloseElement();

			builder.OpenElement(37, "div");
			builder.AddAttribute(38, "class", "modal-footer");
			builder.OpenElement(39, "button");
			builder.AddAttribute(40, "class", "btn btn-secondary");
			builder.AddAttribute(41, "type", "button");
			builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			builder.AddContent(43, "Zavřít");
			builder.CloseElement();
			// Because this button sits inside the EditForm, clicking it submits the form and
			// triggers validation first.
			builder.AddMarkupContent(44, "<button class=\"btn btn-primary\" type=\"submit\">Uložit</button>");
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		private void AddTextField(RenderTreeBuilder builder, int sequence, string columnClass, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression, string inputType = null)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", columnClass);
			builder.OpenElement(2, "label");
			builder.AddAttribute(3, "class", "form-label");
			builder.AddContent(4, label);
			builder.CloseElement();
			builder.OpenComponent<InputText>(5);
			builder.AddComponentParameter(6, "class", "form-control");
			// Skipping sequence 7 when there is no type is harmless, because sequence numbers only
			// have to increase within the region.
			if (inputType != null)
			{
				builder.AddComponentParameter(7, "type", inputType);
			}
			builder.AddComponentParameter(8, "Value", value);
			builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create(this, setValue));
			builder.AddComponentParameter(10, "ValueExpression", valueExpression);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseRegion();
		}

		/// <summary>
		/// Works like AddTextField but with a fixed half-width column and
		/// InputDate&lt;DateTime&gt;.
		/// </summary>
		private void AddDateField(RenderTreeBuilder builder, int sequence, string label, DateTime value, Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "col-md-6 mb-3");
			builder.OpenElement(2, "label");
			builder.AddAttribute(3, "class", "form-label");
			builder.AddContent(4, label);
			builder.CloseElement();
			builder.OpenComponent<InputDate<DateTime>>(5);
			builder.AddComponentParameter(6, "class", "form-control");
			builder.AddComponentParameter(7, "Value", value);
			builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create(this, setValue));
			builder.AddComponentParameter(9, "ValueExpression", valueExpression);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseRegion();
		}

		private async Task HandleValidSubmit()
		{
			// If this call throws, the steps below never run, so the form stays open and filled.
			await CustomerService.CreateCustomer(customer);

			var created = await CustomerService.GetCustomerById(customer?.Id ?? 0);

			// If the lookup returns null, no OnCustomerAdded event is raised, but the form is
			// still reset and closed.
			if (created != null)
			{
				var mapped = _mapper.Map<CustomerViewModel>(created);

				await OnCustomerAdded.InvokeAsync(mapped);
			}

			// The next customer starts from an empty form with no Id.
			customer = new CustomerFormViewModel();

			// This is raised after the reset, so the next time the modal opens it starts from an
			// empty model.
			await OnClose.InvokeAsync(false);
		}
		private async Task Close()
		{
			await OnClose.InvokeAsync(false);
		}

		private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
		{
			public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
		}
	}
}
