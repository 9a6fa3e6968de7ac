/*
 * Maps insurance companies between InsuranceCompanyViewModel and the InsuranceCompany entity, and
 * creates, reads, updates and deletes them through the DbSet and SaveChangesAsync that
 * GetInstance<InsuranceCompanyRepository>() supplies. Each write method saves right away. Lookups
 * by id use SingleOrDefault, so an unknown id makes delete and update do nothing and makes the
 * single read return null instead of throwing.
 */
using BelmeLix.Application.DTO.Enums;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.InsuranceCompany;
using BelmeLix.Domain.Common.Interfaces;
using BelmeLix.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Repositories
{
    public partial class InsuranceCompanyRepository : IInsuranceCompanyRepository
    {
        public async Task CreateInsuranceCompanyAsync(InsuranceCompanyViewModel model)
        {
            // Id is not set here; only Title and Description come from the model.
            var insurance = new InsuranceCompany()
            {
                 Title = model.Title,
                 Description = model.Description
            };
            await GetInstance<InsuranceCompanyRepository>().DbSet().AddAsync(insurance);
            await GetInstance<InsuranceCompanyRepository>().SaveChangesAsync();
        }
        public async Task DeleteInsuranceCompanyAsync(int id)
        {
            var dbset = GetInstance<InsuranceCompanyRepository>().DbSet();
            // SingleOrDefaultAsync gives null for an unknown id, which skips both the removal and
            // the save, but it throws if more than one row matches.
            var insuranceCompany = await dbset.SingleOrDefaultAsync(a => a.Id == id);
            if (insuranceCompany != null)
            {
                dbset.Remove(insuranceCompany);
                await GetInstance<InsuranceCompanyRepository>().SaveChangesAsync();
            }
        }
        public async Task<List<InsuranceCompanyViewModel>> GetInsuranceCompaniesAsync()
        {
             return await GetInstance<InsuranceCompanyRepository>().DbSet().Select(a => new InsuranceCompanyViewModel()
            {
                Id = a.Id,
                Title = a.Title,
                Description = a.Description,
            }).ToListAsync();
        }
        public async Task<InsuranceCompanyViewModel> GetInsuranceCompanyByIdAsync(int id)
        {
            var dbset = GetInstance<InsuranceCompanyRepository>().DbSet();
            // The filter runs on the projected Id, which is copied from the entity's Id, so it
            // still selects one row; an unknown id yields null.
            return await dbset.Select(a => new InsuranceCompanyViewModel
            {
                 Id = a.Id,
                 Title = a.Title,
                 Description = a.Description
            }).SingleOrDefaultAsync(a => a.Id == id);
        }
        public async Task UpdateInsuranceCompanyAsync(InsuranceCompanyViewModel model)
        {
            var dbset = GetInstance<InsuranceCompanyRepository>().DbSet();
            // The entity is loaded tracked, so assigning its properties is enough for
            // SaveChangesAsync to write the update; an unknown Id is skipped with no error.
            var insuranceCompany = await dbset.SingleOrDefaultAsync(a => a.Id == model.Id);
            if (insuranceCompany != null)
            {
                insuranceCompany.Title = model.Title;
                insuranceCompany.Description = model.Description;
                await GetInstance<InsuranceCompanyRepository>().SaveChangesAsync();
            }
        }
    }
}
