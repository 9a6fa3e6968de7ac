/*
 * Tests customers through CustomerService together with reservations and the add-customer modal. A
 * shared helper builds a valid form, which DashboardTests also uses. The tests cover create,
 * update, detail, a customer's reservations and delete. They also cover the empty text listed for
 * a missing phone and birth number, the modal clearing itself between two saves, and the
 * required-field messages.
 */
using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Web.Components.Pages.Customers;
using Bunit;

namespace BelmeLix.Tests;

[Collection("app")]
public class CustomerTests(AppFactory app)
{
    internal static CustomerFormViewModel Form(string last) =>
        new() { FirstName = "Test", LastName = last, DocumentNumber = "X" + last, Email = $"{last}@test.example" };

    [Fact]
    public async Task CreateEditDetailWithReservationsAndDelete()
    {
        using var scope = app.Scope();
        var customers = app.Get<CustomerService>(scope);
        var reservations = app.Get<ReservationService>(scope);
        var first = Form("Prvni");
        var second = Form("Druhy");
        // The new id is expected back in each form, since first.Id and second.Id are used
        // afterwards.
        await customers.CreateCustomer(first);
        await customers.CreateCustomer(second);

        first.Phone = "+420 777 000 000";
        await customers.UpdateCustomer(first);
        Assert.Equal("+420 777 000 000", (await customers.GetCustomerById(first.Id))!.Phone);

        var room = (await app.Get<RoomService>(scope).GetRoomsAsync()).First();
        // Dates 400 days ahead keep this stay apart from the other tests' reservations in the
        // first room.
        var stay = new ReservationFormViewModel { CustomerId = first.Id, RoomId = room.Id, CheckIn = DateTime.Today.AddDays(400), CheckOut = DateTime.Today.AddDays(401) };
        await reservations.CreateReservationAsync(stay);
        Assert.Equal([stay.Id], (await reservations.GetReservationsByCustomerIdAsync(first.Id)).Select(r => r.Id));

        // Deleting the customer also removes their reservation, while the other customer stays
        // listed.
        await customers.DeleteCustomer(first.Id);
        Assert.Null(await customers.GetCustomerById(first.Id));
        Assert.Null(await reservations.GetReservationByIdAsync(stay.Id));
        Assert.Contains(await customers.GetCustomersAsync(), c => c.Id == second.Id);
    }

    [Fact]
    public async Task ListedCustomersWithoutPhoneOrBirthNumberCarryText()
    {
        using var scope = app.Scope();
        var customers = app.Get<CustomerService>(scope);
        var form = Form("Bezcisla");
        await customers.CreateCustomer(form);

        var listed = (await customers.GetCustomersAsync()).Single(c => c.Id == form.Id);
        // The list holds empty strings rather than null where the form left the phone and birth
        // number unset.
        Assert.Equal(("", ""), (listed.Phone, listed.PersonalIdentificationNumber));
    }

    [Fact]
    public async Task AddCustomerModalStartsEmptyForTheNextCustomer()
    {
        using var scope = app.Scope();
        await using var pages = app.Pages(scope);
        var added = new List<CustomerViewModel>();
        // Each saved customer is collected through the OnCustomerAdded callback, in save order.
        var modal = pages.Render<AddCustomerModal>(p => p.Add(m => m.IsVisible, true).Add(m => m.OnCustomerAdded, c => added.Add(c)));
        void Save(string last)
        {
            // First name, last name, document number, then the three dates, ..., email at 10.
            foreach (var (index, value) in new[] { (0, "Modal"), (1, last), (2, "M" + last), (10, $"{last}@test.example") })
                modal.FindAll("input")[index].Change(value);
            // Submitting the form saves the values set by Change on the inputs.
            modal.Find("form").Submit();
        }

        Save("Prvni");
        // After the first save the four filled inputs must be empty, so the second save cannot
        // reuse the first customer's values.
        Assert.All(new[] { 0, 1, 2, 10 }, i => Assert.True(string.IsNullOrEmpty(modal.FindAll("input")[i].GetAttribute("value"))));
        Save("Druhy");

        Assert.Equal(["Prvni", "Druhy"], added.Select(c => c.LastName));
        // Distinct ids show the second save created a new customer rather than updating the first.
        Assert.NotEqual(added[0].Id, added[1].Id);
    }

    [Fact]
    public void EmptyRequiredFieldsAreReported()
    {
        var form = new CustomerFormViewModel();
        var errors = new List<ValidationResult>();
        Assert.False(Validator.TryValidateObject(form, new ValidationContext(form), errors, true));
        Assert.Contains(errors, e => e.ErrorMessage == "Jméno je povinné.");
        Assert.Contains(errors, e => e.ErrorMessage == "Email je povinný.");
    }
}
