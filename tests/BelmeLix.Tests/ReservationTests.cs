/*
 * Tests reservations through ReservationService with dates counted from today, far ahead of the
 * seeded stays. Covers create, listing, pricing and a date change, and recounting a per-night
 * service. Also checks that stays in one room must not overlap while the check-out day stays free
 * for the next arrival, and the form's required fields and date order.
 */
using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;

namespace BelmeLix.Tests;

[Collection("app")]
public class ReservationTests(AppFactory app)
{
    /// <summary>
    /// from and to are day offsets from today; 200 and 202 give a two-night stay.
    /// </summary>
    private static ReservationFormViewModel Form(int customerId, int roomId, int from, int to) => new()
    {
        CustomerId = customerId, RoomId = roomId,
        CheckIn = DateTime.Today.AddDays(from), CheckOut = DateTime.Today.AddDays(to)
    };

    [Fact]
    public async Task CreatedReservationIsListedPricedAndItsDatesCanBeEdited()
    {
        using var scope = app.Scope();
        var reservations = app.Get<ReservationService>(scope);
        var customer = (await app.Get<CustomerService>(scope).GetCustomersAsync()).First();
        var room = (await app.Get<RoomService>(scope).GetRoomsAsync()).First();

        var form = Form(customer.Id, room.Id, 200, 202);
        await reservations.CreateReservationAsync(form);

        Assert.Contains(await reservations.GetReservationsAsync(), r => r.Id == form.Id);
        var detail = await reservations.GetReservationByIdAsync(form.Id);
        // Two nights cost 2 times the room price; moving check-out to day 205 makes 5 nights from
        // day 200.
        Assert.Equal(2 * room.Price, detail!.TotalPrice);
        Assert.Equal(ReservationService.ConfirmedStatusId, detail.ReservationStatusId);

        form.CheckOut = DateTime.Today.AddDays(205);
        await reservations.UpdateReservationAsync(form);
        detail = await reservations.GetReservationByIdAsync(form.Id);
        Assert.Equal(DateTime.Today.AddDays(205), detail!.CheckOut);
        Assert.Equal(5 * room.Price, detail.TotalPrice);
    }

    [Fact]
    public async Task EditedStayRecountsPerNightServices()
    {
        using var scope = app.Scope();
        var reservations = app.Get<ReservationService>(scope);
        var customer = (await app.Get<CustomerService>(scope).GetCustomersAsync()).First();
        var room = (await app.Get<RoomService>(scope).GetRoomsAsync()).First();
        var parking = (await app.Get<ServiceService>(scope).GetAllAsync()).Single(s => s.Name == "Parkování");
        var form = Form(customer.Id, room.Id, 500, 503);
        form.ServiceIds = [parking.Id];
        await reservations.CreateReservationAsync(form);

        form.CheckOut = DateTime.Today.AddDays(504);
        await reservations.UpdateReservationAsync(form);
        var detail = await reservations.GetReservationByIdAsync(form.Id);
        // Three nights with parking become four after the edit, so the total is 4 times room plus
        // parking: the service is priced per night and recounted on update.
        Assert.Equal(4 * (room.Price + parking.Price), detail!.TotalPrice);
    }

    [Fact]
    public async Task OverlappingStayInSameRoomIsRefusedButCheckOutDayIsFree()
    {
        using var scope = app.Scope();
        var reservations = app.Get<ReservationService>(scope);
        var customer = (await app.Get<CustomerService>(scope).GetCustomersAsync()).First();
        // Days 300 to 304 in the last room stay apart from the other tests' stays in the first
        // room.
        var room = (await app.Get<RoomService>(scope).GetRoomsAsync()).Last();
        await reservations.CreateReservationAsync(Form(customer.Id, room.Id, 300, 303));

        // Days 302 to 304 overlap the booked 300 to 303 on day 302 and are refused; 303 to 304
        // starts on that stay's check-out day and is accepted.
        await Assert.ThrowsAsync<InvalidOperationException>(() => reservations.CreateReservationAsync(Form(customer.Id, room.Id, 302, 304)));
        await reservations.CreateReservationAsync(Form(customer.Id, room.Id, 303, 304));

        // Day 302 of the first stay and day 303 of the second are reserved, but day 304, the
        // second's check-out, is not: a stay reserves its arrival day, not its departure day.
        var reserved = await reservations.GetReservedDatesAsync(room.Id);
        Assert.Contains(DateTime.Today.AddDays(302), reserved);
        Assert.Contains(DateTime.Today.AddDays(303), reserved);
        Assert.DoesNotContain(DateTime.Today.AddDays(304), reserved);
    }

    [Fact]
    public void FormRequiresCustomerRoomAndOrderedDates()
    {
        var empty = new ReservationFormViewModel();
        var errors = new List<ValidationResult>();
        Assert.False(Validator.TryValidateObject(empty, new ValidationContext(empty), errors, true));
        Assert.Contains(errors, e => e.ErrorMessage == "Datum příjezdu je povinné.");
        // An empty form fails on both the missing arrival date and the missing customer.
        Assert.Contains(errors, e => e.ErrorMessage == "Zákazník je povinný.");

        // Offsets 5 and 3 put departure two days before arrival.
        var reversed = Form(1, 1, 5, 3);
        errors.Clear();
        Assert.False(Validator.TryValidateObject(reversed, new ValidationContext(reversed), errors, true));
        Assert.Contains(errors, e => e.ErrorMessage == "Datum odjezdu musí být po datu příjezdu.");
    }
}
