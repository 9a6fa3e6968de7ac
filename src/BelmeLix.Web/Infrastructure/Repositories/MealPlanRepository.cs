/*
 * Handles meal plans, each with a title, description and daily price, mapping between
 * MealPlanViewModel and the MealPlan entity and saving through GetInstance<MealPlanRepository>()
 * after every write. Delete tolerates an unknown id, while read-by-id and update use SingleAsync
 * and throw for one.
 */
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.MealPlan;
using BelmeLix.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Repositories
{
    public partial class MealPlanRepository : IMealPlanRepository
    {
        public async Task CreateMealPlanAsync(MealPlanViewModel model)
        {
            var dbset = GetInstance<MealPlanRepository>().DbSet();
            // Id is not set; only Title, Description and DailyPrice are copied from the model.
            MealPlan mealPlan = new MealPlan()
            {
                Title = model.Title,
                Description = model.Description,
                DailyPrice = model.DailyPrice
            };
            dbset.Add(mealPlan);
            await GetInstance<MealPlanRepository>().SaveChangesAsync();
        }

        public async Task DeleteMealPlanAsync(int id)
        {
            var dbset = GetInstance<MealPlanRepository>().DbSet();
            // SingleOrDefaultAsync gives null for an unknown id, which skips the removal and the
            // save.
            var mealPlan = await dbset.SingleOrDefaultAsync(a => a.Id == id);
            if (mealPlan != null)
            {
                dbset.Remove(mealPlan);
                await GetInstance<MealPlanRepository>().SaveChangesAsync();
            }
        }

        public async Task<MealPlanViewModel> GetMealPlanByIdAsync(int id)
        {
            var dbset = GetInstance<MealPlanRepository>().DbSet();
            // The filter is applied after projection, on the copied Id; SingleAsync throws
            // InvalidOperationException when no plan has that id.
            return await dbset.Select(a => new MealPlanViewModel()
            {
                Id = a.Id,
                Title = a.Title,
                Description = a.Description,
                DailyPrice = a.DailyPrice
            }).SingleAsync(a => a.Id == id);
        }

        public async Task<List<MealPlanViewModel>> GetMealPlansAsync()
        {
            var dbset = GetInstance<MealPlanRepository>().DbSet();
            // Returns every meal plan in the order the database yields, since no ordering is
            // applied.
            return await dbset.Select(a => new MealPlanViewModel()
            {
                Id = a.Id,
                Title = a.Title,
                Description = a.Description,
                DailyPrice = a.DailyPrice
            }).ToListAsync();
        }

        public async Task UpdateMealPlanAsync(MealPlanViewModel model)
        {
            var dbset = GetInstance<MealPlanRepository>().DbSet();
            // SingleAsync throws when model.Id matches no plan, so here an unknown id surfaces as
            // an exception, not as a silent no-op as in delete.
            var mealPlan = await dbset.SingleAsync(a => a.Id == model.Id);
            if (mealPlan != null)
            {
                mealPlan.Title = model.Title;
                mealPlan.Description = model.Description;
                mealPlan.DailyPrice = model.DailyPrice;
                await GetInstance<MealPlanRepository>().SaveChangesAsync();
            }
        }
    }
}
