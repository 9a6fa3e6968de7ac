/*
 * Exercises the admin settings editors against the shared seeded app. A generic helper drives any
 * lookup type through ICrudApi create, read, update and delete, and one test runs it for five
 * lookup types. Currencies go through CurrencyService instead. A last test checks that each of the
 * five view models fails validation when left empty.
 */
using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Currency;
using BelmeLix.Application.ViewModels.InsuranceCompany;
using BelmeLix.Application.ViewModels.MealPlan;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Application.ViewModels.Role;

namespace BelmeLix.Tests;

[Collection("app")]
public class AdminSettingsTests(AppFactory app)
{
    /// <summary>Adds an item, renames it and deletes it through the editor's ICrudApi, reading the list after each step.</summary>
    private async Task AddEditDelete<T, TKey>(Func<string, T> make, Func<T, TKey> key, Func<T, string> name, Action<T, string> rename)
    {
        using var scope = app.Scope();
        var api = app.Get<ICrudApi<T, TKey>>(scope);
        await api.CreateAsync<T, T>(make("Zkušební"));
        // The new item is found by its name because the result of CreateAsync is not used; Single
        // fails the test if no item or more than one carries that name.
        var saved = (await api.GetAllAsync()).Single(i => name(i) == "Zkušební");

        // Reloads by key instead of editing the listed instance, so the update starts from what
        // GetByIdAsync returns.
        var edited = await api.GetByIdAsync(key(saved));
        rename(edited, "Upravená");
        await api.UpdateAsync(edited);
        // Reading again after UpdateAsync shows the rename reached the store, not just the local
        // object.
        Assert.Equal("Upravená", name(await api.GetByIdAsync(key(saved))));

        await api.DeleteAsync(key(saved));
        // Both names are checked so that neither the original nor the renamed item survives the
        // delete.
        Assert.DoesNotContain(await api.GetAllAsync(), i => name(i) is "Zkušební" or "Upravená");
    }

    [Fact]
    public async Task EachJoinedEditorAddsEditsAndDeletes()
    {
        await AddEditDelete(t => new InsuranceCompanyViewModel { Title = t }, i => i.Id, i => i.Title, (i, t) => i.Title = t);
        // The meal plan gets a daily price of 300 alongside its title; the other types need only
        // the name or title.
        await AddEditDelete(t => new MealPlanViewModel { Title = t, DailyPrice = 300 }, i => i.Id, i => i.Title, (i, t) => i.Title = t);
        await AddEditDelete(t => new PaymentMethodViewModel { Title = t }, i => i.Id, i => i.Title, (i, t) => i.Title = t);
        await AddEditDelete(t => new ReservationStatusViewModel { Name = t }, i => i.Id, i => i.Name, (i, t) => i.Name = t);
        await AddEditDelete(t => new RoleViewModel { Name = t }, i => i.Id, i => i.Name, (i, t) => i.Name = t);
    }

    [Fact]
    public async Task LookupListAddsEditsAndDeletes()
    {
        using var scope = app.Scope();
        var currencies = app.Get<CurrencyService>(scope);
        var usd = new CurrencyViewModel { Code = "USD", Name = "Americký dolar", Symbol = "$", Rate = 23 };
        await currencies.CreateCurrencyAsync(usd);
        usd.Rate = 22;
        await currencies.UpdateCurrencyAsync(usd);
        // The rate goes from 23 to 22 on the same instance; the delete below uses usd.Id, so it
        // relies on CreateCurrencyAsync having set the id on the model.
        Assert.Equal(22, (await currencies.GetCurrenciesAsync()).Single(c => c.Code == "USD").Rate);

        await currencies.DeleteCurrencyAsync(usd.Id);
        Assert.DoesNotContain(await currencies.GetCurrenciesAsync(), c => c.Code == "USD");
    }

    [Fact]
    public void EmptyNameIsRefusedInEveryJoinedEditor()
    {
        // Default-constructed instances have no name or title; passing true validates all
        // properties, and the type name is the assert message so a failure points at the editor.
        object[] items = [new InsuranceCompanyViewModel(), new MealPlanViewModel(), new PaymentMethodViewModel(), new ReservationStatusViewModel(), new RoleViewModel()];
        foreach (var item in items)
            Assert.False(Validator.TryValidateObject(item, new ValidationContext(item), null, true), item.GetType().Name);
    }
}
