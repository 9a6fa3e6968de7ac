/*
 * Admin panel for the bookable services: a paged QuickGrid lists them, and a single EditForm below
 * both creates new services and edits existing ones. OnInitializedAsync loads the list from
 * ServiceService. A row's edit button copies that row into currentService and sets isEdit, and its
 * delete button removes the service by Id and reloads the list. SaveService calls UpdateAsync or
 * CreateAsync depending on isEdit, resets the form and reloads, so every change is followed by a
 * fresh GetAllAsync. The grid and the Paginator share one PaginationState.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public class ServicesComponent : ComponentBase
    {
        [Inject]
        private ServiceService serviceService { get; set; } = null!;
        /// <summary>
        /// Replaced wholesale after each load, delete and save; a render that happens before
        /// loading finishes shows an empty grid.
        /// </summary>
        private List<ServiceViewModel> services = new List<ServiceViewModel>();
        /// <summary>
        /// The model the form edits: a fresh instance for a new service, or a copy of a grid row
        /// during an edit, so typing in the form leaves the row in the grid unchanged until a save.
        /// </summary>
        private ServiceViewModel currentService = new ServiceViewModel();
        /// <summary>
        /// Shared by grid and Paginator; with 23 services and 10 per page there are 3 pages, the
        /// last holding 3 rows.
        /// </summary>
        private PaginationState pagination = new PaginationState { ItemsPerPage = 10 };


        /// <summary>
        /// Set only by EditService and cleared only after a save, so once an edit starts, the next
        /// valid submit is an update.
        /// </summary>
        private bool isEdit = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers only need to rise in source order per call site, so gaps such as 9,
            // 13 and 17 are allowed.
            builder.AddMarkupContent(0, "<h5>Služby k rezervaci</h5>\r\n\r\n");

            builder.OpenComponent<QuickGrid<ServiceViewModel>>(1);
            // A new IQueryable over the current list is built on every render; because services is
            // reassigned after each change, the grid picks up reloaded data on the next render.
            builder.AddComponentParameter(2, "Items", services.AsQueryable());
            builder.AddComponentParameter(3, "Pagination", pagination);
            builder.AddComponentParameter(4, "Class", "table table-bordered mt-3 w-100");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<PropertyColumn<ServiceViewModel, string>>(6);
                grid.AddComponentParameter(7, "Title", "Název");
                grid.AddComponentParameter(8, "Property", (Expression<Func<ServiceViewModel, string>>)(x => x.Name));
                grid.CloseComponent();

                grid.OpenComponent<PropertyColumn<ServiceViewModel, string>>(10);
                grid.AddComponentParameter(11, "Title", "Cena");
                // Two fixed decimals plus a literal suffix, using the current culture's separator:
                // a Price of 1250.5 shows as 1250.50 Kč, or 1250,50 Kč under a comma-separator
                // culture.
                grid.AddComponentParameter(12, "Property", (Expression<Func<ServiceViewModel, string>>)(x => x.Price.ToString("0.00 Kč")));
                grid.CloseComponent();

                grid.OpenComponent<PropertyColumn<ServiceViewModel, string>>(14);
                grid.AddComponentParameter(15, "Title", "Popis");
                grid.AddComponentParameter(16, "Property", (Expression<Func<ServiceViewModel, string>>)(x => x.Description));
                grid.CloseComponent();

                grid.OpenComponent<TemplateColumn<ServiceViewModel>>(18);
                grid.AddComponentParameter(19, "Title", "Akce");
                // service is this row's item, captured by each button's lambda, so a click acts on
                // that row.
                grid.AddComponentParameter(20, "ChildContent", (RenderFragment<ServiceViewModel>)(service => actions =>
                {
                    actions.OpenElement(21, "button");
                    actions.AddAttribute(22, "class", "btn btn-sm btn-primary");
                    // Only loads the row into the form; nothing is saved until submit.
                    actions.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditService(service)));
                    actions.AddMarkupContent(24, "<i class=\"bi bi-pencil\"></i>");
                    actions.CloseElement();
                    actions.AddMarkupContent(25, "\r\n        ");
                    actions.OpenElement(26, "button");
                    actions.AddAttribute(27, "class", "btn btn-sm btn-danger");
                    actions.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteService(service.Id)));
                    actions.AddMarkupContent(29, "<i class=\"bi bi-trash\"></i>");
                    actions.CloseElement();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(30, "\r\n\r\n");
            // Renders page controls bound to the same PaginationState the grid uses.
            builder.OpenComponent<Paginator>(31);
            builder.AddComponentParameter(32, "State", pagination);
            builder.CloseComponent();
            builder.AddMarkupContent(33, "\r\n\r\n");

            builder.OpenComponent<EditForm>(34);
            // Reassigning currentService hands EditForm a different Model, and EditForm then
            // builds a new EditContext, which also drops earlier validation messages.
            builder.AddComponentParameter(35, "Model", currentService);
            // SaveService runs only when data-annotation validation on currentService passes.
            builder.AddComponentParameter(36, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveService));
            builder.AddComponentParameter(37, "ChildContent", (RenderFragment<EditContext>)(editContext => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(38);
                form.CloseComponent();
                form.AddMarkupContent(39, "\r\n    ");
                form.OpenComponent<ValidationSummary>(40);
                form.CloseComponent();
                form.AddMarkupContent(41, "\r\n    ");

                form.OpenElement(42, "div");
                form.AddAttribute(43, "class", "mb-3");
                form.AddMarkupContent(44, "<label for=\"name\" class=\"form-label\">Název služby</label>\r\n        ");
                form.OpenComponent<InputText>(45);
                form.AddComponentParameter(46, "id", "name");
                form.AddComponentParameter(47, "class", "form-control");
                form.AddComponentParameter(48, "Value", currentService.Name);
                form.AddComponentParameter(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentService.Name = value));
                form.AddComponentParameter(50, "ValueExpression", (Expression<Func<string>>)(() => currentService.Name));
                form.CloseComponent();
                form.AddMarkupContent(51, "\r\n\t\t");
                form.OpenComponent<ValidationMessage<string>>(52);
                form.AddComponentParameter(53, "For", (Expression<Func<string>>)(() => currentService.Name));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(54, "\r\n    ");

                form.OpenElement(55, "div");
                form.AddAttribute(56, "class", "mb-3");
                form.AddMarkupContent(57, "<label for=\"price\" class=\"form-label\">Cena (Kč)</label>\r\n        ");
                // Input that cannot be parsed as a decimal is reported by InputNumber as a field
                // error, and Price keeps its previous value.
                form.OpenComponent<InputNumber<decimal>>(58);
                form.AddComponentParameter(59, "id", "price");
                form.AddComponentParameter(60, "class", "form-control");
                form.AddComponentParameter(61, "Value", currentService.Price);
                form.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => currentService.Price = value));
                form.AddComponentParameter(63, "ValueExpression", (Expression<Func<decimal>>)(() => currentService.Price));
                form.CloseComponent();
                form.AddMarkupContent(64, "\r\n\t\t");
                form.OpenComponent<ValidationMessage<decimal>>(65);
                form.AddComponentParameter(66, "For", (Expression<Func<decimal>>)(() => currentService.Price));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(67, "\r\n    ");

                form.OpenElement(68, "div");
                form.AddAttribute(69, "class", "mb-3");
                form.AddMarkupContent(70, "<label for=\"description\" class=\"form-label\">Popis</label>\r\n        ");
                // No ValidationMessage follows this field, so any validation error for Description
                // appears only in the ValidationSummary.
                form.OpenComponent<InputTextArea>(71);
                form.AddComponentParameter(72, "id", "description");
                form.AddComponentParameter(73, "class", "form-control");
                form.AddComponentParameter(74, "Value", currentService.Description);
                form.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentService.Description = value));
                form.AddComponentParameter(76, "ValueExpression", (Expression<Func<string>>)(() => currentService.Description));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(77, "\r\n\r\n    ");

                form.OpenElement(78, "div");
                form.AddAttribute(79, "class", "mb-3");
                form.AddMarkupContent(80, "<label class=\"form-label\">Způsob účtování:</label>\r\n\r\n        ");

                // Each checkbox binds its own bool on currentService, so the three billing options
                // are stored independently and any combination is submitted as set.
                form.OpenElement(81, "div");
                form.AddAttribute(82, "class", "form-check");
                form.OpenComponent<InputCheckbox>(83);
                form.AddComponentParameter(84, "id", "isPerNight");
                form.AddComponentParameter(85, "class", "form-check-input");
                form.AddComponentParameter(86, "Value", currentService.IsPerNight);
                form.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => currentService.IsPerNight = value));
                form.AddComponentParameter(88, "ValueExpression", (Expression<Func<bool>>)(() => currentService.IsPerNight));
                form.CloseComponent();
                form.AddMarkupContent(89, "\r\n            ");
                form.AddMarkupContent(90, "<label for=\"isPerNight\" class=\"form-check-label\">Účtovat za noc</label>");
                form.CloseElement();
                form.AddMarkupContent(91, "\r\n\r\n        ");

                form.OpenElement(92, "div");
                form.AddAttribute(93, "class", "form-check");
                form.OpenComponent<InputCheckbox>(94);
                form.AddComponentParameter(95, "id", "isPerPerson");
                form.AddComponentParameter(96, "class", "form-check-input");
                form.AddComponentParameter(97, "Value", currentService.IsPerPerson);
                form.AddComponentParameter(98, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => currentService.IsPerPerson = value));
                form.AddComponentParameter(99, "ValueExpression", (Expression<Func<bool>>)(() => currentService.IsPerPerson));
                form.CloseComponent();
                form.AddMarkupContent(100, "\r\n            ");
                form.AddMarkupContent(101, "<label for=\"isPerPerson\" class=\"form-check-label\">Účtovat za osobu</label>");
                form.CloseElement();
                form.AddMarkupContent(102, "\r\n\r\n        ");

                form.OpenElement(103, "div");
                form.AddAttribute(104, "class", "form-check");
                form.OpenComponent<InputCheckbox>(105);
                form.AddComponentParameter(106, "id", "isOneTime");
                form.AddComponentParameter(107, "class", "form-check-input");
                form.AddComponentParameter(108, "Value", currentService.IsOneTime);
                form.AddComponentParameter(109, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => currentService.IsOneTime = value));
                form.AddComponentParameter(110, "ValueExpression", (Expression<Func<bool>>)(() => currentService.IsOneTime));
                form.CloseComponent();
                form.AddMarkupContent(111, "\r\n            ");
                form.AddMarkupContent(112, "<label for=\"isOneTime\" class=\"form-check-label\">Jednorázově</label>");
                form.CloseElement();

                form.CloseElement();
                form.AddMarkupContent(113, "\r\n\r\n\r\n    ");
                form.AddMarkupContent(114, "<button class=\"btn btn-success\" type=\"submit\">Uložit</button>");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads all services once when the component starts; the grid fills when this await
        /// completes and the component re-renders.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            services = await serviceService.GetAllAsync();
        }

        /// <summary>
        /// Copies every field into a new ServiceViewModel instead of binding the row object, so
        /// unsaved changes never alter the list; the Id is copied so the model later passed to
        /// UpdateAsync carries that row's Id.
        /// </summary>
        private void EditService(ServiceViewModel service)
        {
            currentService = new ServiceViewModel
            {
                Id = service.Id,
                Name = service.Name,
                Price = service.Price,
                Description = service.Description,
                IsPerNight = service.IsPerNight,
                IsPerPerson = service.IsPerPerson,
                IsOneTime = service.IsOneTime
            };
            isEdit = true;
        }

        /// <summary>
        /// Fetches the whole list again after the delete instead of removing the row locally; the
        /// grid re-renders when the click callback completes.
        /// </summary>
        private async Task DeleteService(int id)
        {
            await serviceService.DeleteAsync(id);
            services = await serviceService.GetAllAsync();
        }

        /// <summary>
        /// Chooses update or create from isEdit, then clears the form with a new model, reloads the
        /// list and clears isEdit. If a service call throws, none of these resets run, so the form
        /// keeps its values and isEdit is unchanged.
        /// </summary>
        private async Task SaveService()
        {
            if (isEdit)
                await serviceService.UpdateAsync(currentService);
            else
                await serviceService.CreateAsync(currentService);

            currentService = new ServiceViewModel();
            services = await serviceService.GetAllAsync();
            isEdit = false;
        }
    }
}
