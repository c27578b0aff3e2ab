namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the worksite custom field settings.
/// </summary>
public interface IUpdateWorksiteCustomFieldsSettings : IUpdateReferentialData<UpdateCustomFieldsSettingsInput, string>;
