/*
 * Edits an existing customer or creates a new one, depending on whether the route supplies
 * customerId. On initialization it loads the customer through CustomerService and maps it to the
 * form model with AutoMapper, or starts with an empty model. BuildRenderTree writes the markup by
 * hand, including an EditForm whose child content is BuildFormContent. That method builds each
 * field through AddTextField or AddDateField, which share AddLabel and AddValidationMessage. A
 * valid submit calls update or create and then goes to the customer list; an exception is shown as
 * an alert instead.
 */
using System.Linq.Expressions;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Customer;

namespace BelmeLix.Web.Components.Pages.Customers;

[Authorize]
[Route("/spravovat-zakaznika/{customerId:int}")]
[Route("/vytvorit-zakaznika")]
[InteractiveServerRenderMode]
public class CustomerManagePage : ComponentBase
{
    /// <summary>
    /// Null means create mode; it drives the title, the button text and which service call the
    /// submit makes.
    /// </summary>
    [Parameter] public int? customerId { get; set; }
    
    /// <summary>
    /// Overwritten in both branches of OnInitializedAsync, so this initializer only covers the time
    /// before initialization finishes.
    /// </summary>
    [SupplyParameterFromForm] private CustomerFormViewModel customer { get; set; } = new();
    
    
    
    [Inject] private IMapper Mapper { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private CustomerService CustomerService { get; set; } = null!;
    
    /// <summary>
    /// Runs only after EditForm's validation passes. UpdateCustomer receives the form model alone,
    /// not the route customerId.
    /// </summary>
    private async Task HandleValidSubmit()
    {
        
        try
        {
            if (customerId.HasValue)
            {
                await CustomerService.UpdateCustomer(customer);
            }
            else
            {
                await CustomerService.CreateCustomer(customer);            
            }
            // Reached only if the service call did not throw; replace: false adds a history entry,
            // so Back returns to this form.
            NavigationManager.NavigateTo("/zakaznici", forceLoad:false, replace: false);
        }
        catch (Exception ex)
        {
            // The page stays in place with the entered values kept, and the alert appears on the
            // re-render that follows the callback.
            errorMessage = $"Chyba při zpracování požadavku: {ex.Message}";
        }
    }
    
    /// <summary>
    /// Assigned only in the catch block, so after a failed submit the message stays until another
    /// failure overwrites it or the page is left.
    /// </summary>
    private string errorMessage;

    protected override async Task OnInitializedAsync()
    {
        
        if (customerId.HasValue)
        {
            var detailCustomerViewModel = await CustomerService.GetCustomerById(customerId.Value);
            // The detail model is converted to the form model, so edits change a copy rather than
            // the object the service returned.
            customer = Mapper.Map<CustomerFormViewModel>(detailCustomerViewModel);
        }
        else
        {

            customer = new();
        }
            
    }

    /// <summary>
    /// Sequence numbers identify source positions for diffing. The alert block keeps its own
    /// numbers 0 to 3, so the numbers that follow stay the same whether or not the alert is shown.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrEmpty(errorMessage))
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddMarkupContent(2, "<strong>Chyba:</strong> ");
            builder.AddContent(3, errorMessage);
            builder.CloseElement();
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container mt-2");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "card border-0 shadow-sm mx-auto");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "card-body");

        builder.OpenElement(10, "h3");
        builder.AddAttribute(11, "class", "card-title text-center mb-4 page-title");
        builder.AddContent(12, customerId.HasValue ? "Upravit zákazníka" : "Vytvořit zákazníka");
        builder.CloseElement();

        builder.OpenComponent<EditForm>(13);
        builder.AddComponentParameter(14, nameof(EditForm.Model), customer);
        // Using this as receiver makes the page re-render once the handler completes, which is how
        // the error alert or the new state becomes visible.
        builder.AddComponentParameter(15, nameof(EditForm.OnValidSubmit), EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
        builder.AddComponentParameter(16, nameof(EditForm.FormName), "AddCustomer");
        // The lambda ignores the EditContext and returns BuildFormContent as a fragment, so the
        // fields read and write this page's customer field directly.
        builder.AddComponentParameter(17, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Sequence numbers restart at 0 because this method builds a separate fragment with its own
    /// sequence space.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();
        builder.OpenComponent<ValidationSummary>(1);
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "mb-3 row");
        // Each helper call gets one sequence number, which the helper opens as a region, so the
        // numbers 0 to 11 reused inside every call do not clash.
        AddTextField(builder, 4, "col-md-6", "firstName", "Jméno", customer.FirstName, value => customer.FirstName = value, () => customer.FirstName);
        AddTextField(builder, 5, "col-md-6", "lastName", "Příjmení", customer.LastName, value => customer.LastName = value, () => customer.LastName);
        builder.CloseElement();

        AddTextField(builder, 6, "mb-3", "documentNumber", "Číslo dokladu", customer.DocumentNumber, value => customer.DocumentNumber = value, () => customer.DocumentNumber);

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "mb-3 row");
        AddDateField(builder, 9, "col-md-6", "dateOfIssue", "Datum vydání", customer.DateOfIssue, value => customer.DateOfIssue = value, () => customer.DateOfIssue);
        AddDateField(builder, 10, "col-md-6", "dateOfExpiry", "Datum expirace", customer.DateOfExpiry, value => customer.DateOfExpiry = value, () => customer.DateOfExpiry);
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "mb-3 row");
        AddTextField(builder, 13, "col-md-6", "placeOfBirth", "Místo narození", customer.PlaceOfBirth, value => customer.PlaceOfBirth = value, () => customer.PlaceOfBirth);
        AddDateField(builder, 14, "col-md-6", "dateOfBirth", "Datum narození", customer.DateOfBirth, value => customer.DateOfBirth = value, () => customer.DateOfBirth);
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "mb-3 row");
        AddTextField(builder, 17, "col-md-6", "personalIdentificationNumber", "Rodné číslo", customer.PersonalIdentificationNumber, value => customer.PersonalIdentificationNumber = value, () => customer.PersonalIdentificationNumber);
        AddTextField(builder, 18, "col-md-6", "nationality", "Národnost", customer.Nationality, value => customer.Nationality = value, () => customer.Nationality);
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "mb-3 row");
        // The only field that passes an input type, so the browser renders it as an email input.
        AddTextField(builder, 21, "col-md-6", "email", "Email", customer.Email, value => customer.Email = value, () => customer.Email, "email");
        AddTextField(builder, 22, "col-md-6", "phone", "Telefon", customer.Phone, value => customer.Phone = value, () => customer.Phone);
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "mb-3 row");
        AddTextField(builder, 25, "col-md-6", "address", "Adresa", customer.Address, value => customer.Address = value, () => customer.Address);
        AddTextField(builder, 26, "col-md-6", "city", "Město", customer.City, value => customer.City = value, () => customer.City);
        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "mb-3 row");
        AddTextField(builder, 29, "col-md-6", "country", "Země", customer.Country, value => customer.Country = value, () => customer.Country);
        AddTextField(builder, 30, "col-md-6", "postalCode", "PSČ", customer.PostalCode, value => customer.PostalCode = value, () => customer.PostalCode);
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "text-center mt-4");
        builder.OpenElement(33, "button");
        builder.AddAttribute(34, "type", "submit");
        builder.AddAttribute(35, "class", "btn btn-primary");
        builder.AddContent(36, customerId.HasValue ? "Uložit" : "Vytvořit");
        builder.CloseElement();
        builder.AddContent(37, " ");
        // Static markup rather than a component, since it carries no bindings.
        builder.AddMarkupContent(38, "<a href=\"/zakaznici\" class=\"btn btn-outline-secondary ms-2\">Zpět na seznam</a>");
        builder.CloseElement();
    }

    /// <summary>
    /// Binds one string property through a value, a setter and an expression that must all name the
    /// same property, or validation messages attach to the wrong field.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, string wrapperClass, string id, string label,
        string value, Action<string> setValue, Expression<Func<string>> valueExpression, string? inputType = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        AddLabel(builder, 2, id, label);

        builder.OpenComponent<InputText>(3);
        // InputText passes parameters it does not declare, such as id, type and class, through to
        // the rendered input element.
        builder.AddComponentParameter(4, "id", id);
        // When no type is given, number 5 is skipped; sequence numbers only need to increase, not
        // to be contiguous.
        if (inputType != null)
        {
            builder.AddComponentParameter(5, "type", inputType);
        }
        builder.AddComponentParameter(6, "class", "form-control");
        builder.AddComponentParameter(7, nameof(InputText.Value), value);
        // Creating the callback with this as receiver re-renders this page after each change, so
        // the value passed in above stays current.
        builder.AddComponentParameter(8, nameof(InputText.ValueChanged), EventCallback.Factory.Create<string>(this, setValue));
        // InputText uses this expression to find the field in the EditContext, which is what lets
        // DataAnnotationsValidator mark it and show its messages.
        builder.AddComponentParameter(9, nameof(InputText.ValueExpression), valueExpression);
        builder.CloseComponent();

        // AddValidationMessage uses 10 and 11, both after the input's last number, 9.
        AddValidationMessage(builder, 10, valueExpression);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The DateTime counterpart of AddTextField, with the same region layout minus the optional
    /// type.
    /// </summary>
    private void AddDateField(RenderTreeBuilder builder, int sequence, string wrapperClass, string id, string label,
        DateTime value, Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        AddLabel(builder, 2, id, label);

        builder.OpenComponent<InputDate<DateTime>>(3);
        builder.AddComponentParameter(4, "id", id);
        builder.AddComponentParameter(5, "class", "form-control");
        builder.AddComponentParameter(6, nameof(InputDate<DateTime>.Value), value);
        builder.AddComponentParameter(7, nameof(InputDate<DateTime>.ValueChanged), EventCallback.Factory.Create<DateTime>(this, setValue));
        builder.AddComponentParameter(8, nameof(InputDate<DateTime>.ValueExpression), valueExpression);
        builder.CloseComponent();

        // Takes numbers 9 and 10, after the input's last number, 8.
        AddValidationMessage(builder, 9, valueExpression);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wrapped in a region so that its internal numbers 0 to 3 cannot clash with the caller's
    /// numbering.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, string id, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", id);
        builder.AddAttribute(2, "class", "form-label");
        builder.AddContent(3, label);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Opens no region and uses sequence and sequence + 1, so the caller must leave both numbers
    /// free; AddTextField passes 10 and so takes 10 and 11.
    /// </summary>
    private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> valueExpression)
    {
        builder.OpenComponent<ValidationMessage<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, nameof(ValidationMessage<TValue>.For), valueExpression);
        builder.CloseComponent();
    }

    /// <summary>
    /// A RenderModeAttribute subclass whose Mode is InteractiveServer, so the form's events and
    /// re-renders run over the server connection.
    /// </summary>
    private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
    }
}
