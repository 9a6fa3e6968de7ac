using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Customer;

namespace BelmeLix.Tests;

[Collection("app")]
public class CustomerTests(AppFactory app)
{
    private static CustomerFormViewModel Form(string last) =>
        new() { FirstName = "Test", LastName = last, DocumentNumber = "X" + last, Email = $"{last}@test.example" };

    [Fact]
    public async Task CreateEditDetailWithReservationsAndDelete()
    {
        using var scope = app.Scope();
        var customers = app.Get<CustomerService>(scope);
        var reservations = app.Get<ReservationService>(scope);
        var first = Form("Prvni");
        var second = Form("Druhy");
        await customers.CreateCustomer(first);
        await customers.CreateCustomer(second);

        first.Phone = "+420 777 000 000";
        await customers.UpdateCustomer(first);
        Assert.Equal("+420 777 000 000", (await customers.GetCustomerById(first.Id))!.Phone);

        var room = (await app.Get<RoomService>(scope).GetRoomsAsync()).First();
        var stay = new ReservationFormViewModel { CustomerId = first.Id, RoomId = room.Id, CheckIn = DateTime.Today.AddDays(400), CheckOut = DateTime.Today.AddDays(401) };
        await reservations.CreateReservationAsync(stay);
        Assert.Equal([stay.Id], (await reservations.GetReservationsByCustomerIdAsync(first.Id)).Select(r => r.Id));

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
        Assert.Equal(("", ""), (listed.Phone, listed.PersonalIdentificationNumber));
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
