namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

/// <summary>
/// Use case replacing the configuration custom field settings.
/// </summary>
public interface IUpdateConfigurationCustomFieldsSettings : IUpdateReferentialData<UpdateCustomFieldsSettingsInput, string>;
