/*
 * Relative paths of the JSON seed files, one per referential kind. Each defaults to a file under
 * SeedData and can be overridden through the DataSeeder object of the Worksite options section.
 */
namespace Lordetro.Aquadvanced.Worksites.Application;

public class DataSeederOptions
{
    public string WorksiteCustomFieldsSettingsFilePath { get; set; } = "SeedData/worksiteCustomFields.json";
    public string ConfigurationCustomFieldsSettingsFilePath { get; set; } = "SeedData/configurationCustomFields.json";
    public string StatusFilePath { get; set; } = "SeedData/status.json";
    public string OperatorsFilePath { get; set; } = "SeedData/operators.json";
    public string ReasonsFilePath { get; set; } = "SeedData/reasons.json";
    public string UnitsFilePath { get; set; } = "SeedData/units.json";
    public string AssetTypesFilePath { get; set; } = "SeedData/assetTypes.json";
    public string ConstraintsFilePath { get; set; } = "SeedData/constraints.json";
}
