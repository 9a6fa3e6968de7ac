/*
 * Tests the stay-price calculator: RoomService prices a three-night stay for the first two rooms
 * and returns null for an unknown room id. The form model reports a missing room and a departure
 * on the arrival day.
 */
using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.Services;
using BelmeLix.Web.ViewModels.Calculator;

namespace BelmeLix.Tests;

[Collection("app")]
public class CalculatorTests(AppFactory app)
{
    [Fact]
    public async Task StayPriceIsNightsTimesRoomPriceForEachRoom()
    {
        using var scope = app.Scope();
        var rooms = app.Get<RoomService>(scope);
        var checkIn = new DateTime(2027, 3, 1);
        foreach (var room in (await rooms.GetRoomsAsync()).Take(2))
        {
            var price = await rooms.GetStayPriceAsync(room.Id, checkIn, checkIn.AddDays(3));
            // From 1 to 4 March is 3 nights, so the total is 3 times the room's nightly price.
            Assert.Equal((3, room.Price, 3 * room.Price), (price!.Nights, price.PricePerNight, price.Total));
        }
        Assert.Null(await rooms.GetStayPriceAsync(99999, checkIn, checkIn.AddDays(3)));
    }

    [Fact]
    public void FormNeedsARoomAndDepartureAfterArrival()
    {
        var model = new CalculatorInputModel { CheckIn = new DateTime(2027, 3, 5), CheckOut = new DateTime(2027, 3, 5) };
        var errors = new List<ValidationResult>();
        Validator.TryValidateObject(model, new ValidationContext(model), errors, true);
        // Only the room error appears: when a property attribute fails, TryValidateObject does not
        // call Validate, so the date rule is not run yet.
        Assert.Equal(["Vyberte pokoj."], errors.Select(e => e.ErrorMessage));

        model.RoomId = 1;
        // With a room chosen, the same-day dates fail in Validate, and the single error is tied to
        // CheckOut.
        Assert.False(Validator.TryValidateObject(model, new ValidationContext(model), errors = [], true));
        Assert.Equal(nameof(model.CheckOut), errors.Single().MemberNames.Single());
    }
}
