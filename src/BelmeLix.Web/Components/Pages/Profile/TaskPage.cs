/*
 * Renders a login-gated to-do list and keeps an in-memory list of task view models in step with
 * TaskService. On initialization it reads the signed-in user's NameIdentifier claim and loads that
 * user's tasks, or redirects to /login when there is no authenticated user or no identifier.
 * BuildRenderTree draws a text box with an add button, then either an empty-state message or one
 * row per task with a checkbox, a label and a delete button. The add, toggle and delete handlers
 * change the shared tasks list and call the service, and Blazor re-renders after each handler
 * completes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Task;

namespace BelmeLix.Web.Components.Pages.Profile;

[Authorize]
[Route("/ukoly")]
[TaskPage.InteractiveServerRenderModeAttribute]
public class TaskPage : ComponentBase
{
    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private TaskService TaskService { get; set; } = default!;

    [Inject]
    private AccountService AccountService { get; set; } = default!;
    /// <summary>
    /// Holds the text box contents through the onchange binder. It starts null and is set to empty
    /// after a successful add.
    /// </summary>
    private string newTask;
    /// <summary>
    /// Starts as an empty list, so a render before loading finishes, or after a redirect, shows the
    /// empty-state message.
    /// </summary>
    private List<TaskViewModel> tasks = new List<TaskViewModel>();
    /// <summary>
    /// Stays null when the claim is missing, which makes AddTask do nothing.
    /// </summary>
    private string userId;

    [CascadingParameter]
    private Task<AuthenticationState> AuthenticationStateTask { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each sequence number is fixed to its position in this method so the renderer's diff can
        // match elements across renders. Every task row reuses 23–42.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container mt-5");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card border-0 shadow-sm mx-auto");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-body");
        builder.AddMarkupContent(6, "<h3 class=\"text-center mb-4 page-title\">Seznam úkolů</h3>\r\n            ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "input-group mb-4");
        builder.OpenElement(9, "input");
        builder.AddAttribute(10, "type", "text");
        builder.AddAttribute(11, "class", "form-control");
        builder.AddAttribute(12, "placeholder", "Zadejte nový úkol");
        builder.AddAttribute(13, "value", BindConverter.FormatValue(newTask));
        // The binder writes newTask on the change event, that is on blur or Enter, not on every
        // keystroke. SetUpdatesAttributeName marks value as the attribute this handler keeps
        // updated.
        builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => newTask = value, newTask));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(15, "\r\n                ");
        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "class", "btn btn-outline-secondary");
        builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddTask));
        builder.AddMarkupContent(19, "Přidat");
        builder.CloseElement();
        builder.CloseElement();

        // Null is checked as well as Count so that a service returning null still renders the
        // empty-state message.
        if (tasks == null || tasks.Count == 0)
        {
            builder.AddMarkupContent(20, "<div class=\"text-center\"><span>Žádné úkoly</span></div>");
        }
        else
        {
            builder.OpenElement(21, "ul");
            builder.AddAttribute(22, "class", "list-group");
            foreach (var task in tasks)
            {
                builder.OpenElement(23, "li");
                builder.AddAttribute(24, "class", "list-group-item d-flex justify-content-between align-items-center");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "form-check");
                builder.OpenElement(27, "input");
                builder.AddAttribute(28, "type", "checkbox");
                builder.AddAttribute(29, "class", "form-check-input");
                // The lambdas capture the foreach variable, and each iteration gets its own copy,
                // so every row's handlers act on that row's task.
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleTaskCompletion(task)));
                builder.AddAttribute(31, "checked", BindConverter.FormatValue(task.IsCompleted));
                builder.AddAttribute(32, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => task.IsCompleted = value, task.IsCompleted));
                builder.SetUpdatesAttributeName("checked");
                builder.CloseElement();
                builder.AddMarkupContent(33, "\r\n                                ");
                builder.OpenElement(34, "label");
                builder.AddAttribute(35, "class", "form-check-label");
                // Recomputed on each render from IsCompleted. For example, a completed task gets
                // "text-decoration: line-through".
                builder.AddAttribute(36, "style", "text-decoration: " + (task.IsCompleted ? "line-through" : "none"));
                builder.AddContent(37, task.Title);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(38, "\r\n                            ");
                builder.OpenElement(39, "button");
                builder.AddAttribute(40, "class", "btn btn-danger btn-sm");
                builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteTask(task)));
                builder.AddContent(42, "Smazat");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
        var user = authState.User;
        if (user.Identity != null && user.Identity.IsAuthenticated)
        {
            // Resolves to null when no NameIdentifier claim exists.
            userId = user.FindFirst(c => c.Type == ClaimTypes.NameIdentifier)?.Value;

            if (!string.IsNullOrEmpty(userId))
            {
                tasks = await TaskService.GetTasksForEmployeeAsync(userId);
            }
            else
            {
                // forceLoad false navigates inside the app's router without a full page reload.
                NavigationManager.NavigateTo("/login", forceLoad: false);
            }
        }
        else
        {
            NavigationManager.NavigateTo("/login", forceLoad: false);
        }
    }

    private async Task AddTask()
    {
        // Text that is empty or only whitespace is ignored, and so is any click when no user id is
        // known.
        if (!string.IsNullOrWhiteSpace(newTask) && !string.IsNullOrEmpty(userId))
        {
            var task = new TaskViewModel { Title = newTask, IsCompleted = false };
            // The task joins the local list only after CreateTask completes, so if CreateTask
            // throws, both the list and the text box keep their old state.
            await TaskService.CreateTask(task, userId);
            tasks.Add(task);
            newTask = string.Empty;
        }
    }

    private async Task ToggleTaskCompletion(TaskViewModel task)
    {
        // The flag is flipped locally before it is persisted. If UpdateTask throws, the view keeps
        // the flipped value.
        task.IsCompleted = !task.IsCompleted;
        await TaskService.UpdateTask(task);
    }

    private async Task DeleteTask(TaskViewModel task)
    {
        // The row disappears from the view before the service deletes the task by its Id.
        tasks.Remove(task);
        await TaskService.DeleteTask(task.Id);
    }

    /// <summary>
    /// Supplies the InteractiveServer render mode through the class attribute, so the click and
    /// change handlers run on the server over the live circuit.
    /// </summary>
    private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
    }
}
