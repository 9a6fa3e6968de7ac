/*
 * Lists, reads, saves and deletes reviews. Reads project into ReviewViewModel in SQL, and the list
 * shows the newest first. A single save method handles both create and update, chosen by the
 * model's Id, and writes the resulting Id back into the model.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Domain.Entities;
using BelmeLix.Web.ViewModels.Review;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class ReviewService(BelmeLixDbContext context, IMapper mapper)
{
    public async Task<List<ReviewViewModel>> GetReviewsAsync() =>
        await context.Reviews.OrderByDescending(r => r.CreatedAt)
            .ProjectTo<ReviewViewModel>(mapper.ConfigurationProvider).ToListAsync();

    public async Task<ReviewViewModel?> GetDetailAsync(int id) =>
        await context.Reviews.Where(r => r.Id == id)
            .ProjectTo<ReviewViewModel>(mapper.ConfigurationProvider).SingleOrDefaultAsync();

    /// <summary>Creates the review when model.Id is 0 (and writes the new Id back), otherwise updates it.</summary>
    public async Task SaveReviewAsync(ReviewInputModel model)
    {
        // An Id of 0 starts a new review. A non-zero Id that isn't found throws instead of
        // creating one.
        var review = model.Id == 0 ? new Review { CreatedAt = DateTime.Now }
            : await context.Reviews.SingleOrDefaultAsync(r => r.Id == model.Id)
              ?? throw new InvalidOperationException("Recenze nebyla nalezena.");
        // Only a new review needs Add. An existing one is already tracked, so the property changes
        // below are saved.
        if (model.Id == 0)
            context.Reviews.Add(review);
        review.CustomerId = model.CustomerId;
        review.RoomId = model.RoomId;
        review.Rating = model.Rating;
        review.Comment = model.Comment;
        await context.SaveChangesAsync();
        // On create this is the database-generated Id; on update it is unchanged.
        model.Id = review.Id;
    }

    public async Task DeleteReviewAsync(int id)
    {
        // An unknown id is ignored without error.
        var review = await context.Reviews.SingleOrDefaultAsync(r => r.Id == id);
        if (review == null)
            return;
        context.Reviews.Remove(review);
        await context.SaveChangesAsync();
    }
}
