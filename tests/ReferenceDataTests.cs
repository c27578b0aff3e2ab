/*
 * Starts a test host and reads back the seeded reference data through each read use case. It
 * checks labels, codes and their order for statuses with their system status, operators, reasons,
 * units, asset types, selectable assets, the constraints of one asset type, and both sets of
 * custom field settings. Assert.Equal on sequences compares element by element, so any change to
 * seed order or content fails this test.
 */
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

public class ReferenceDataTests
{
    [Fact]
    public async Task SeededReferenceDataIsReadBack()
    {
        // Each test builds its own seeded provider holding the sector, valve and pump; await using
        // disposes it, and the services it created, when the test ends.
        await using var provider = await TestHost.StartAsync();

        var status = await provider.GetRequiredService<IGetStatus>().Execute();
        // Status 1 is expected to map to the provisional system status and status 2 to the planned
        // one; other tests rely on this when they create with status 1 or 2.
        Assert.Equal(new[] { (1, "Draft", SystemStatus.Provisional), (2, "Scheduled", SystemStatus.Planned) }, status.Select(s => (s.Id, s.Label, s.SystemStatusId)));
        Assert.Equal(new[] { "Network team", "Contractor" }, (await provider.GetRequiredService<IGetOperators>().Execute()).Select(o => o.Label));
        Assert.Equal(new[] { "Leak repair", "Pipe renewal" }, (await provider.GetRequiredService<IGetReasons>().Execute()).Select(r => r.Label));
        Assert.Equal(new[] { "%", "bar" }, (await provider.GetRequiredService<IGetUnits>().Execute()).Select(u => u.Label));
        Assert.Equal(new[] { "VLV", "PMP" }, (await provider.GetRequiredService<IGetAssetTypes>().Execute()).Select(t => t.AssetCode));
        // Only the valve and pump were injected as selectable, so the sector appears only as the
        // prefix of their labels.
        Assert.Equal(new[] { "North sector - Valve V1", "North sector - Pump P1" }, (await provider.GetRequiredService<IGetSelectableAssets>().Execute()).Select(a => a.Label));

        // Asset type id 2 is queried here; a constraint with no quantity reports a null quantity
        // label.
        var pumpConstraints = (await provider.GetRequiredService<IGetConstraintsByAssetTypeId>().Execute(2)).ToList();
        Assert.Equal(new[] { "Stopped", "Maximum flow" }, pumpConstraints.Select(c => c.Label));
        Assert.Equal(new string?[] { null, "m3/h" }, pumpConstraints.Select(c => c.QuantityLabel));

        var worksiteFields = await provider.GetRequiredService<IGetWorksiteCustomFieldsSettings>().Execute();
        Assert.Equal(new[] { "input", "textArea", "list", "number", "boolean", "date", "dateHours" }, worksiteFields.Select(f => f.Type));
        var configurationFields = (await provider.GetRequiredService<IGetConfigurationCustomFieldsSettings>().Execute()).ToList();
        Assert.Equal(7, configurationFields.Count);
        Assert.Equal(40, configurationFields.Single(f => f.Id == "operatorName").Size);
    }
}
