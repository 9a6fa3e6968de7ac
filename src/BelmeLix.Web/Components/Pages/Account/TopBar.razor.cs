/*
 * Drives a top bar with a quick-search box over a fixed list of labelled routes, and loads the
 * signed-in employee's details. Typing assigns SearchQuery, whose setter re-filters the labels by
 * case-insensitive substring. Enter opens the first match, and NavigateTo clears the query and the
 * matches before navigating. On initialization the employee is looked up by the email claim of the
 * authenticated user through services taken from a fresh scope.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Employee;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace BelmeLix.Web.Components.Pages.Account
{
    public partial class TopBar
    {
        private bool isFocused = false;
        private string searchQuery = "";
        /// <summary>
        /// Order matters because Enter picks the first match: the query "faktur" matches "Faktury"
        /// and "Přidat fakturu", so Enter opens /faktury.
        /// </summary>
        private List<RouteItem> routes = new()
        {
            new RouteItem("Rezervace", "/rezervace"),
            new RouteItem("Zákazníci", "/zakaznici"),
            new RouteItem("Pokoje", "/pokoje"),
            new RouteItem("Faktury", "/faktury"),
            new RouteItem("Platby", "/platby"),
            new RouteItem("Zaměstnanci", "/zamestnanci"),
            new RouteItem("Recenze", "/recenze"),
            new RouteItem("Přidat rezervaci", "/vytvorit-rezervaci"),
            new RouteItem("Přidat zákazníka", "/vytvorit-zakaznika"),
            new RouteItem("Přidat pokoj", "/vytvorit-pokoj"),
            new RouteItem("Přidat fakturu", "/vytvorit-fakturu"),
            new RouteItem("Přidat platbu", "/vytvorit-platbu"),
            new RouteItem("Přidat zaměstnance", "/vytvorit-zamestnance"),
            new RouteItem("Přidat recenzi", "/vytvorit-recenzi"),
            new RouteItem("Poznámky", "/ukoly"),
            new RouteItem("Nastavení", "/admin-nastaveni"),
            new RouteItem("Profil", "/muj-profil"),
            new RouteItem("Kalkulačka", "/kalkulacka")
        };
        /// <summary>
        /// Starts empty, so no suggestions exist until SearchQuery is first assigned.
        /// </summary>
        private List<RouteItem> filteredRoutes = new();

        // Služby
        [Inject] private IMapper Mapper { get; set; }
        [Inject] private EmployeeService EmployeeService { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IServiceScopeFactory ServiceScopeFactory { get; set; }

        // Uživatelské informace
        private DetailEmployeeViewModel? user;

        [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        // Metoda pro filtrování tras
        private string SearchQuery
        {
            get => searchQuery;
            // Only this setter re-filters; writing the searchQuery field directly, as NavigateTo
            // does, leaves filteredRoutes untouched.
            set
            {
                searchQuery = value;
                FilterRoutes();
            }
        }

        private void FilterRoutes()
        {
            // An empty query matches every label, because Contains with an empty string is true,
            // so clearing the box through the property lists all 18 routes.
            filteredRoutes = routes
                .Where(r => r.Label.Contains(searchQuery, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        private void NavigateTo(string url)
        {
            // Resets the field rather than the property, so the list is not refilled with all
            // routes before it is cleared.
            searchQuery = "";
            filteredRoutes.Clear();
            NavigationManager.NavigateTo(url);
        }

        private void HandleKeyPress(KeyboardEventArgs e)
        {
            if (e.Key == "Enter" && filteredRoutes.Any())
            {
                NavigateTo(filteredRoutes.First().Url);
            }
        }

        // Inicializace
        protected override async Task OnInitializedAsync()
        {
            // The service and mapper used below are resolved from this scope, not the injected
            // properties, and the scope is disposed when the method returns.
            using var scope = ServiceScopeFactory.CreateScope();
            var employeeService = scope.ServiceProvider.GetRequiredService<EmployeeService>();
            var mapper = scope.ServiceProvider.GetRequiredService<IMapper>();

            // Získání emailu z přihlášeného uživatele
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            var userIdentity = authState.User;

            // Unauthenticated users get no redirect here, and user stays null.
            if (userIdentity.Identity?.IsAuthenticated == true)
            {
                var email = userIdentity.FindFirst(c => c.Type == ClaimTypes.Email)?.Value;

                if (!string.IsNullOrEmpty(email))
                {
                    var employee = await employeeService.GetEmployeeByEmail(email);

                    user = mapper.Map<DetailEmployeeViewModel>(employee);
                }
                else
                {
                    // Authenticated but without an email claim, the employee cannot be looked up,
                    // so the user is sent to the login page.
                    NavigationManager.NavigateTo("/login");
                }
            }
        }

        // Reprezentace tras
        public record RouteItem(string Label, string Url);
    }
}
