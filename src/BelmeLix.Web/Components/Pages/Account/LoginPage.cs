/*
 * Renders the login page by hand-building its render tree: a centered card with an EditForm bound
 * to loginModel, email and password inputs, data-annotation validation and an error banner. On a
 * valid submit, HandleValidSubmit passes the model to AccountService.LoginAsync. Success navigates
 * to the root, and failure stores errorMessage, which the form shows on the next render. An inline
 * style block hides the sidebar while the page is shown.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.AppUser;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace BelmeLix.Web.Components.Pages.Account
{
    /// <summary>
    /// Lets requests without an authenticated user reach /login, so an authorization policy does
    /// not block the page used to sign in.
    /// </summary>
    [AllowAnonymous]
    [Route("/login")]
    public class LoginPage: ComponentBase
    {
        /// <summary>
        /// Filled from the posted fields when the form is submitted; the initializer gives the
        /// first render a non-null model before anything has been posted.
        /// </summary>
        [SupplyParameterFromForm]
        private LoginViewModel loginModel { get; set; } = new();

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private AccountService AccountService { get; set; } = null!;

        /// <summary>
        /// Null until a login fails; only HandleValidSubmit sets it, and the form renders the red
        /// alert whenever it is non-empty.
        /// </summary>
        private string? errorMessage;

        /// <summary>
        /// Each integer is a fixed sequence number that the renderer uses to diff by source
        /// position, so the numbers must rise in source order and stay constant for each call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container d-flex align-items-center justify-content-center vh-100 ");
            builder.AddAttribute(2, "style", "flex-direction: column;");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "width: 100%; max-width: 400px;");
            // Static markup box pinned to the top-right corner that shows sign-in details for a
            // test account; it sits outside the form and does not bind to anything.
            builder.AddMarkupContent(5, "<div class=\"position-absolute top-0 end-0 m-3\"><div class=\"alert alert-info shadow\" style=\"min-width: 250px;\"><strong>Testovací účet</strong><br>\r\n                <i>Email:</i> admin@demo.example<br>\r\n                <i>Heslo:</i> DEMO_PASSWORD\r\n            </div></div>\r\n        ");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");
            builder.AddMarkupContent(8, "<h3 class=\"card-title text-center\">Přihlášení</h3>\r\n            ");
            builder.AddMarkupContent(9, "<p class=\"text-center text-muted mb-3\">Přihlašte se do svého účtu</p>\r\n\r\n            ");

            builder.OpenComponent<EditForm>(10);
            builder.AddComponentParameter(11, "Model", loginModel);
            // Runs only after the DataAnnotationsValidator below finds no errors; an invalid
            // submit shows messages instead and never calls the service.
            builder.AddComponentParameter(12, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            // Names the form in the posted data, so a statically rendered submit is routed back to
            // this EditForm and its handler.
            builder.AddComponentParameter(13, "FormName", "login");
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(15);
                form.CloseComponent();
                form.AddMarkupContent(16, "\r\n                ");
                form.OpenComponent<ValidationSummary>(17);
                form.CloseComponent();

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    form.OpenElement(18, "div");
                    form.AddAttribute(19, "class", "alert alert-danger");
                    form.AddContent(20, errorMessage);
                    form.CloseElement();
                }

                form.OpenElement(21, "div");
                form.AddAttribute(22, "class", "form-group mb-3");
                form.AddMarkupContent(23, "<label for=\"Email\">Email</label>\r\n                    ");
                form.OpenComponent<InputText>(24);
                form.AddComponentParameter(25, "id", "Email");
                form.AddComponentParameter(26, "class", "form-control");
                form.AddComponentParameter(27, "Value", loginModel.Email);
                form.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => loginModel.Email = value));
                // ValueExpression tells InputText and the validator which model property this
                // field is, so field-level messages attach to Email.
                form.AddComponentParameter(29, "ValueExpression", (Expression<Func<string>>)(() => loginModel.Email));
                form.CloseComponent();
                form.AddMarkupContent(30, "\r\n                    ");
                form.OpenComponent<ValidationMessage<string>>(31);
                form.AddComponentParameter(32, "For", (Expression<Func<string>>)(() => loginModel.Email));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(33, "\r\n\r\n                ");

                form.OpenElement(34, "div");
                form.AddAttribute(35, "class", "form-group mb-3");
                form.AddMarkupContent(36, "<label for=\"Password\">Heslo</label>\r\n                    ");
                form.OpenComponent<InputText>(37);
                form.AddComponentParameter(38, "id", "Password");
                form.AddComponentParameter(39, "class", "form-control");
                // Passed through as the input's type attribute; HTML reads type values
                // case-insensitively, so this renders a masked password box.
                form.AddComponentParameter(40, "type", "Password");
                form.AddComponentParameter(41, "Value", loginModel.Password);
                form.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => loginModel.Password = value));
                form.AddComponentParameter(43, "ValueExpression", (Expression<Func<string>>)(() => loginModel.Password));
                form.CloseComponent();
                form.AddMarkupContent(44, "\r\n                    ");
                form.OpenComponent<ValidationMessage<string>>(45);
                form.AddComponentParameter(46, "For", (Expression<Func<string>>)(() => loginModel.Password));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(47, "\r\n\r\n                ");
                form.AddMarkupContent(48, "<div class=\"text-center mt-5\"><button type=\"submit\" class=\"btn btn-primary w-100\">Přihlásit</button></div>");
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(49, "\r\n\r\n");
            // Emitted with the page, so these rules apply to the whole document while it is shown:
            // they strip padding and margin from main and .content and hide the sidebar, which
            // lets the card fill the viewport.
            builder.AddMarkupContent(50, "<style>\r\n    main {\r\n        padding: 0 !important;\r\n        margin: 0 !important;\r\n    }\r\n\r\n    .content {\r\n        padding: 0 !important;\r\n        margin: 0 !important;\r\n    }\r\n\r\n    .sidebar {\r\n        display: none;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// On success it navigates to "/" without a reload. On failure it sets errorMessage; the
        /// callback was created with this component as receiver, so the component re-renders after
        /// the handler returns and the alert appears.
        /// </summary>
        private async Task HandleValidSubmit()
        {
            var result = await AccountService.LoginAsync(loginModel);
            if (result.Succeeded)
            {
                NavigationManager.NavigateTo("/", forceLoad: false, replace: false);
            }
            else
            {
                errorMessage = "Neplatné přihlašovací údaje. Zkontrolujte email a heslo.";
            }
        }
    }

}
