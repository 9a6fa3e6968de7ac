/*
 * Loads the signed-in user's employee record into an editable profile model and saves edits
 * through the account service. On initialization it reads the email claim, fetches the employee by
 * that email, and fills the model, a base64 copy of the picture and the role from the role claim.
 * Without an authenticated identity or an email claim it navigates to /login. The form binds into
 * the same model that HandleValidSubmit passes on.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Employee;
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;


namespace BelmeLix.Web.Components.Pages.Profile
{
	[Authorize()]
	[Route("/muj-profil")]
	public partial class UserProfilePage : ComponentBase
	{
		[Inject]
		private IMapper Mapper { get; set; } = null!;
		[Inject]
		private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
		[Inject]
		private NavigationManager NavigationManager { get; set; } = null!;
		[Inject]
		EmployeeService EmployeeService { get; set; } = null!;
		[Inject]
		AccountService AccountService { get; set; } = null!;

		/// <summary>
		/// Stays null on a plain page load and is filled when a form posts, which is what the null
		/// check in OnInitializedAsync relies on.
		/// </summary>
		[SupplyParameterFromForm]
		public UpdateEmployeeViewModel? userProfileModel { get; set; }

		/// <summary>
		/// Set only when the model holds picture bytes; otherwise it stays null.
		/// </summary>
		private string profilePictureBase64;


		[CascadingParameter]
		private Task<AuthenticationState>? AuthenticationStateTask { get; set; }

		protected override async Task OnInitializedAsync()
		{
			var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
			var userIdentity = authState.User;

			if (userIdentity.Identity is not null && userIdentity.Identity.IsAuthenticated)
			{
				// Only the first email claim is used if several exist.
				var email = userIdentity.FindFirst(c => c.Type == System.Security.Claims.ClaimTypes.Email)?.Value;

				if (!string.IsNullOrEmpty(email))
				{
					var employee = await EmployeeService.GetEmployeeByEmail(email);
					// A posted form keeps the values typed into it and takes only its Id from the
					// stored employee. Otherwise mapping fills the whole model, so the picture and
					// role must be set after it.
					userProfileModel ??= Mapper.Map<UpdateEmployeeViewModel>(employee);
					userProfileModel.Id = employee.Id;


					if (userProfileModel.ProfilePicture != null)
					{
						profilePictureBase64 = Convert.ToBase64String(userProfileModel.ProfilePicture);
					}

					// The role claim overrides any RoleId that came from mapping or the posted
					// form; only the first role claim is read.
					var roleClaim = userIdentity.FindFirst(c => c.Type == System.Security.Claims.ClaimTypes.Role);
					if (roleClaim is not null)
					{
						userProfileModel.RoleId = roleClaim.Value;
					}
				}
				else
				{
					NavigationManager.NavigateTo("/login", forceLoad: false);
				}
			}
			else
			{
				NavigationManager.NavigateTo("/login", forceLoad: false);
			}
		}

		private async Task HandleValidSubmit()
		{
			// The model sent here carries the Id and RoleId that OnInitializedAsync set on it.
			await AccountService.UpdateUserAsync(userProfileModel);
		}
	}
}
