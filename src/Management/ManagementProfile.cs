/*
 * Declares custom-field setting shapes for list, number and text-area fields, and an AutoMapper
 * profile that turns worksite, custom field, configuration and rerouting entities into detail
 * objects. Most related objects are split into a label and an id, and both stay null when the
 * object is absent.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

using AutoMapper;
using RallavikSystems.Em2s;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;

public class ListCustomFieldsSettingValue : CustomFieldsSettingValue
{
    /// <summary>
    /// Each item pairs an id with a localizable value, so a choice keeps a stable id while its
    /// shown text can vary.
    /// </summary>
    public IReadOnlyCollection<ListCustomFieldsSettingValueItem> List { get; init; }
}

public class ListCustomFieldsSettingValueItem
{
    public string Id { get; init; }
    public LocalizableString Value { get; init; }
}

public class NumberCustomFieldsSetting : InputCustomFieldsSetting
{
    /// <summary>
    /// Number and text-area settings share the input base and differ only in this Type override.
    /// </summary>
    public override CustomFieldsSettingType Type => CustomFieldsSettingType.Number;
}

public class TextAreaCustomFieldsSetting : InputCustomFieldsSetting
{
    public override CustomFieldsSettingType Type => CustomFieldsSettingType.TextArea;
}

internal class MappingProfiles : Profile
{
    public MappingProfiles()
    {
        // Reason falls back to the free-text CustomReason when no reason entity is set, while
        // ReasonId stays null. For example, a null Reason with CustomReason "pipe burst" gives
        // Reason "pipe burst" and ReasonId null. SystemStatus is the status's system id as text,
        // or null without a status.
        CreateMap<Worksite, WorksiteDetails>()
            .ForMember(w => w.Operator, e => e.MapFrom((w, _) => w.Operator?.Label))
            .ForMember(w => w.OperatorId, e => e.MapFrom((w, _) => w.Operator?.Id))

            .ForMember(w => w.Reason, e => e.MapFrom((w, _) => w.Reason?.Label ?? w.CustomReason))
            .ForMember(w => w.ReasonId, e => e.MapFrom((w, _) => w.Reason?.Id))

            .ForMember(w => w.Status, e => e.MapFrom((w, _) => w.Status?.Label))
            .ForMember(w => w.StatusId, e => e.MapFrom((w, _) => w.Status?.Id))

            .ForMember(w => w.IsActive, e => e.MapFrom((w, _) => w.IsActive))
            .ForMember(w => w.SystemStatus, e => e.MapFrom((w, _) => w.Status == null ? null : w.Status.SystemStatusId.ToString()));

        // Id, label and type come from the attached setting, not the field; the value is read by a
        // handler chosen by the setting's type.
        CreateMap<CustomField, CustomFieldDetails>()
            .ForMember(f => f.Id, e => e.MapFrom(f => f.CustomFieldSetting.Id))
            .ForMember(f => f.Label, e => e.MapFrom(f => f.CustomFieldSetting.Label))
            .ForMember(f => f.Type, e => e.MapFrom(f => f.CustomFieldSetting.Type))
            .ForMember(f => f.Value, e => e.MapFrom((f, _) => CustomFieldTypeFactory.Construct(f.CustomFieldSetting.Type).GetValue(f!)));

        CreateMap<Configuration, ConfigurationDetails>()
            .ForMember(c => c.Asset, e => e.MapFrom((c, _) => c.Asset?.Label))
            .ForMember(c => c.AssetId, e => e.MapFrom((c, _) => c.Asset?.Id))
            .ForMember(c => c.Unit, e => e.MapFrom((c, _) => c.Unit?.Label))
            .ForMember(c => c.UnitId, e => e.MapFrom((c, _) => c.Unit?.Id))
            .ForMember(c => c.Constraint, e => e.MapFrom((c, _) => c.Constraint?.Label))
            .ForMember(c => c.ConstraintId, e => e.MapFrom((c, _) => c.Constraint?.Id));

        // Mode is cast to its integer value, so it travels as a number rather than an enum name.
        CreateMap<Rerouting, ReroutingDetails>()
            .ForMember(dest => dest.Mode, opt => opt
            .MapFrom(src => (int)src.Mode));

        // No member rules are given, so members map by matching names only.
        CreateMap<CustomFieldSetting, UpdateCustomFieldsSettingsInput>();
    }
}
