using AutoMapper;
using AutoMapper.QueryableExtensions;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class ReviewService(BelmeLixDbContext context, IMapper mapper)
{
    public async Task<List<ReviewViewModel>> GetReviewsAsync() =>
        await context.Reviews.OrderByDescending(r => r.CreatedAt)
            .ProjectTo<ReviewViewModel>(mapper.ConfigurationProvider).ToListAsync();

    public async Task DeleteReviewAsync(int id)
    {
        var review = await context.Reviews.SingleOrDefaultAsync(r => r.Id == id);
        if (review == null)
            return;
        context.Reviews.Remove(review);
        await context.SaveChangesAsync();
    }
}
