/*
 * Holds the custom-field settings for worksites and, separately, those for configurations.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class WorksiteConfiguration
{
    public IReadOnlyCollection<BaseCustomFieldsSetting> WorksiteCustomFieldsSettings { get; set; }
    public IReadOnlyCollection<BaseCustomFieldsSetting> ConfigurationCustomFieldsSettings { get; set; }
}
