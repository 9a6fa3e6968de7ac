/*
 * Tests ReviewService. SaveReviewAsync creates a review when the model has no id and updates it
 * once the id is set. GetDetailAsync shows the room number, rating and comment. Saving with an id
 * that does not exist throws.
 */
using BelmeLix.Application.Services;
using BelmeLix.Web.ViewModels.Review;

namespace BelmeLix.Tests;

[Collection("app")]
public class ReviewTests(AppFactory app)
{
    [Fact]
    public async Task CreateOpenAndEditReview()
    {
        using var scope = app.Scope();
        var reviews = app.Get<ReviewService>(scope);
        var customer = (await app.Get<CustomerService>(scope).GetCustomersAsync()).First();
        var room = (await app.Get<RoomService>(scope).GetRoomsAsync()).First();

        var model = new ReviewInputModel { CustomerId = customer.Id, RoomId = room.Id, Rating = 4, Comment = "Čisté pokoje" };
        // SaveReviewAsync fills model.Id on create, so the second save edits the same review.
        await reviews.SaveReviewAsync(model);
        var detail = await reviews.GetDetailAsync(model.Id);
        Assert.Equal(room.RoomNumber, detail!.RoomNumber);
        Assert.Equal(4, detail.Rating);

        model.Rating = 2;
        model.Comment = "Hlučno";
        await reviews.SaveReviewAsync(model);
        detail = await reviews.GetDetailAsync(model.Id);
        Assert.Equal((2, "Hlučno"), (detail!.Rating, detail.Comment));
        Assert.Contains(await reviews.GetReviewsAsync(), r => r.Id == model.Id);
    }

    [Fact]
    public async Task EditingAMissingReviewThrows()
    {
        using var scope = app.Scope();
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            app.Get<ReviewService>(scope).SaveReviewAsync(new ReviewInputModel { Id = 99999, CustomerId = 1, RoomId = 1 }));
    }
}
