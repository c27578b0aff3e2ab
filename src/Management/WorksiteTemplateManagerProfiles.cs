/*
 * AutoMapper profile that maps Worksite to WorksiteTemplate by matching member names. It also maps
 * Configuration to WorksiteConfigurationOutput, flattening related objects into labels.
 */
using AutoMapper;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    internal class WorksiteTemplateManagerProfiles : Profile
    {
        public WorksiteTemplateManagerProfiles()
        {
            CreateMap<Worksite, WorksiteTemplate>();
            // Asset becomes "ParentLabel - Label" when the asset has a parent, otherwise just its
            // label. QuantityId is read from the constraint.
            CreateMap<Configuration, WorksiteConfigurationOutput>()
                .ForMember(c => c.Asset, opt => opt.MapFrom(c => c.Asset.Parent == null ? c.Asset.Label : $"{c.Asset.Parent.Label} - {c.Asset.Label}"))
                .ForMember(c => c.Unit, opt => opt.MapFrom(c => c.Unit.Label))
                .ForMember(c => c.Constraint, opt => opt.MapFrom(c => c.Constraint.Label))
                .ForMember(c => c.QuantityId, opt => opt.MapFrom(c => c.Constraint.QuantityId));
        }
    }
}
