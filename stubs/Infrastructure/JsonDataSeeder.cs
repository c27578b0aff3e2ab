// Stand-in for the host's data seeder: reads the reference data from the JSON files that the
// Worksite:DataSeeder options name and hands each set to its update use case.
using System.Text.Json;
using System.Text.Json.Serialization;
using Lordetro.Aquadvanced.Worksites.Application;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Microsoft.Extensions.Options;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

/// <summary>
/// Each file holds a JSON array of the use case's input model; a relative path is taken from the
/// program's folder. Asset types are seeded before the constraints that name them.
/// </summary>
public class JsonDataSeeder(
    IOptions<WorksiteOptions> options,
    IUpdateStatus updateStatus,
    IUpdateOperators updateOperators,
    IUpdateReasons updateReasons,
    IUpdateUnits updateUnits,
    IUpdateAssetTypes updateAssetTypes,
    IUpdateConstraints updateConstraints,
    IUpdateWorksiteCustomFieldsSettings updateWorksiteCustomFieldsSettings,
    IUpdateConfigurationCustomFieldsSettings updateConfigurationCustomFieldsSettings) : IDataSeeder
{
    private static readonly JsonSerializerOptions SerializerOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        Converters = { new JsonStringEnumConverter() }
    };

    public async Task SeedReferentialDataAsync()
    {
        var files = options.Value.DataSeeder;
        await updateStatus.Execute(Read<StatusModel>(files.StatusFilePath));
        await updateOperators.Execute(Read<OperatorModel>(files.OperatorsFilePath));
        await updateReasons.Execute(Read<ReasonModel>(files.ReasonsFilePath));
        await updateUnits.Execute(Read<UnitModel>(files.UnitsFilePath));
        await updateAssetTypes.Execute(Read<AssetTypeModel>(files.AssetTypesFilePath));
        await updateConstraints.Execute(Read<UpdateConstraintsInput>(files.ConstraintsFilePath));
        await updateWorksiteCustomFieldsSettings.Execute(Read<UpdateCustomFieldsSettingsInput>(files.WorksiteCustomFieldsSettingsFilePath));
        await updateConfigurationCustomFieldsSettings.Execute(Read<UpdateCustomFieldsSettingsInput>(files.ConfigurationCustomFieldsSettingsFilePath));
    }

    private static List<T> Read<T>(string path) =>
        JsonSerializer.Deserialize<List<T>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, path)), SerializerOptions) ?? [];
}
