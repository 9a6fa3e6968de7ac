/*
 * Passes insurance company reads and writes straight to the injected repository and adds no logic
 * of its own, so behaviour such as the handling of an unknown id is entirely the repository's.
 */
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.InsuranceCompany;

namespace BelmeLix.Application.Services;

/// <summary>Insurance companies through InsuranceCompanyRepository.</summary>
public class InsuranceCompanyService(IInsuranceCompanyRepository repository)
{
    public Task<List<InsuranceCompanyViewModel>> GetInsuranceCompaniesAsync() => repository.GetInsuranceCompaniesAsync();
    public Task<InsuranceCompanyViewModel> GetInsuranceCompanyByIdAsync(int id) => repository.GetInsuranceCompanyByIdAsync(id);
    public Task CreateInsuranceCompanyAsync(InsuranceCompanyViewModel model) => repository.CreateInsuranceCompanyAsync(model);
    public Task UpdateInsuranceCompanyAsync(InsuranceCompanyViewModel model) => repository.UpdateInsuranceCompanyAsync(model);
    public Task DeleteInsuranceCompanyAsync(int id) => repository.DeleteInsuranceCompanyAsync(id);
}
