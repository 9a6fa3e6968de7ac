/*
 * Registers an AutoMapper profile that converts between the InsuranceCompany entity and its view
 * model in both directions.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels.InsuranceCompany;
using BelmeLix.Domain.Entities;

namespace BelmeLix.Application.Mappings
{
    public class InsuranceCompanyProfile : Profile
    {
        public InsuranceCompanyProfile()
        {
            // ReverseMap also creates the view-model-to-entity map, matching members by name both
            // ways.
            CreateMap<InsuranceCompany, InsuranceCompanyViewModel>()
                .ReverseMap();
        }
    }
}
