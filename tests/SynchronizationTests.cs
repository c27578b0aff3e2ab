/*
 * Drives the two synchronization use cases against a fresh test host and checks what they add,
 * update, delete, reject and log. ISynchronizeWorksite takes a list of worksites from a named
 * application and matches them by external id. ISynchronizeWorksitesAndConfigurations does the
 * same within a date window and also replaces changed configurations. Payloads come from the
 * Worksite and Configuration helpers, whose defaults form a valid worksite and a valid valve
 * configuration inside it, so each case changes only the field under test. Results are read back
 * through StoredAsync and filtered per worksite through Warnings.
 */
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Lordetro.Aquadvanced.Worksites.Application.Tests.TestHost;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

public class SynchronizationTests
{
    /// <summary>
    /// Grants every permission these tests use except ChangeStatus, so a worksite sent with status
    /// 2 is rejected while status 1 passes.
    /// </summary>
    private static readonly string[] AllButChangeStatus = ["WorksiteEdition", "WorksiteDeletion", "ConfigurationEditionDeletion"];

    /// <summary>
    /// Defaults give status 1 over days 0 to 5 after Day; the null-forgiving id and name let a test
    /// send a blank or null value to exercise rejection.
    /// </summary>
    private static WorksiteToSynchronized Worksite(string? id, string? name = "Works", int? statusId = 1, int fromDay = 0, int toDay = 5,
        int? operatorId = null, int? reasonId = null, WorksiteConfigurationValue[]? configurations = null, CustomFieldInput[]? customFields = null) => new()
    {
        Id = id!,
        Name = name!,
        StatusId = statusId,
        OperatorId = operatorId,
        ReasonId = reasonId,
        StartDate = Day.AddDays(fromDay),
        EndDate = Day.AddDays(toDay),
        Configurations = configurations ?? [],
        CustomFields = customFields ?? []
    };

    /// <summary>
    /// Defaults place the configuration on the valve from day 1 to day 2, inside the default
    /// worksite span; for example toDay: 9 moves its end past a worksite ending on day 5.
    /// </summary>
    private static WorksiteConfigurationValue Configuration(string label, int constraintId = 1, Guid? assetId = null, int fromDay = 1, int toDay = 2, int? unitId = null, decimal? value = null, CustomFieldInput[]? customFields = null) => new()
    {
        Label = label,
        ConstraintId = constraintId,
        AssetId = assetId ?? Valve,
        StartDate = Day.AddDays(fromDay),
        EndDate = Day.AddDays(toDay),
        UnitId = unitId,
        Value = value,
        CustomFields = customFields ?? []
    };

    /// <summary>
    /// Reads every worksite from ten days before to ten days after Day and keys it by external id,
    /// falling back to its name for worksites created locally; two entries with the same key would
    /// make ToDictionary throw.
    /// </summary>
    private static async Task<Dictionary<string, GetWorksitesOutput>> StoredAsync(IServiceProvider provider) =>
        (await provider.GetRequiredService<IGetWorksites>().Execute(Day.AddDays(-10), Day.AddDays(10))).ToDictionary(w => w.ExternId ?? w.Name);

    /// <summary>
    /// Gives the messages logged for one worksite id; logs with a null worksite id are left out.
    /// </summary>
    private static IEnumerable<string?> Warnings(SynchronizationResult result, string worksiteId) =>
        result.Logs.Where(l => l.WorksiteId == worksiteId).Select(l => l.Message);

    [Fact]
    public async Task SynchronizeWorksiteCreatesUpdatesAndDeletesByExternId()
    {
        await using var provider = await StartAsync();
        var synchronize = provider.GetRequiredService<ISynchronizeWorksite>();
        // The first pass creates worksite 1 with one configuration, and worksite 2.
        await synchronize.Synchronize("gis", [Worksite("1", configurations: [Configuration("Closed")]), Worksite("2")]);

        // Worksite 2 is absent from the second payload and 3 is new, so the result is expected to
        // add 3, update 1 and delete 2, in that order once concatenated.
        var result = await synchronize.Synchronize("gis", [Worksite("1", name: "Renamed"), Worksite("3")]);

        Assert.Equal(new[] { "3", "1", "2" }, result.AddedWorksitesIds.Concat(result.UpdatedWorksitesIds).Concat(result.DeletedWorksitesIds));
        var stored = await StoredAsync(provider);
        Assert.Equal(new[] { "1", "3" }, stored.Keys.Order());
        Assert.Equal(("Renamed", "gis", true), (stored["1"].Name, stored["1"].ExternApplication, stored["1"].IsActive));
        // The configuration from the first pass is expected to stay, though the second payload
        // lists none for worksite 1.
        Assert.Single(stored["1"].Configurations);
    }

    [Fact]
    public async Task SynchronizeWorksiteSkipsOnlyTheRejectedWorksitesAndConfigurations()
    {
        // Other holds constraint 4 on the pump over days 1 to 2; the payload's "in conflict"
        // configuration puts constraint 3 on the same pump over the same days.
        await using var provider = await StartAsync(AllButChangeStatus);
        var other = await provider.CreateWorksiteAsync("Other");
        await provider.AddConfigurationAsync(other.Id, 4, assetId: Pump);

        // The blank id, the duplicate "ok" and each worksite with an unknown reference, reversed
        // dates or a status outside the granted rights are each expected to be skipped on their
        // own, while the first "ok" is added with only its valid configuration.
        var result = await provider.GetRequiredService<ISynchronizeWorksite>().Synchronize("gis",
        [
            Worksite(" "), Worksite("ok", customFields: [new CustomFieldInput { Id = "nope", Value = "1" }], configurations:
            [
                Configuration("kept"), Configuration("no asset", assetId: Guid.NewGuid()), Configuration("no unit", unitId: 9),
                Configuration("no constraint", constraintId: 9), Configuration("in conflict", constraintId: 3, assetId: Pump), Configuration("outside", toDay: 9)
            ]),
            Worksite("ok"), Worksite("no name", name: " "), Worksite("no operator", operatorId: 9), Worksite("no reason", reasonId: 9),
            Worksite("no status", statusId: 9), Worksite("dates", fromDay: 3, toDay: 1), Worksite("planned", statusId: 2)
        ]);

        Assert.Equal(new[] { "ok" }, result.AddedWorksitesIds);
        Assert.Equal(new[] { "kept" }, (await StoredAsync(provider))["ok"].Configurations.Select(c => c.Label));
        // Five configurations are refused: the unknown asset, the unknown unit, the unknown
        // constraint, the clash and the one ending after the worksite.
        Assert.Equal(5, Warnings(result, "ok").Count(w => w!.Contains("configuration")));
        Assert.Contains(Warnings(result, "ok"), w => w!.Contains("many times"));
        // The blank id cannot name a worksite, so its log carries a null worksite id and points at
        // its position in the payload instead.
        Assert.Contains(result.Logs, l => l.WorksiteId == null && l.Message!.Contains("index \"0\""));
        Assert.All(new[] { "no name", "no operator", "no reason", "no status", "dates", "planned" }, id => Assert.Single(Warnings(result, id)));
        // The unknown custom field does not reject the worksite; it is reported once, as a
        // worksite-level unknown field.
        Assert.Equal("nope", Assert.Single(Assert.IsType<WorksiteUnknownField>(Assert.Single(result.UnknownFields)).UnknownFields).Id);
    }

    [Fact]
    public async Task SynchronizeWorksiteAsksEachActionItsRight()
    {
        await using var provider = await StartAsync();
        await provider.GetRequiredService<ISynchronizeWorksite>().Synchronize("gis", [Worksite("1"), Worksite("2")]);
        // The limited provider may only edit worksites; it syncs the same pair before the pass
        // under test.
        await using var limited = await StartAsync(["WorksiteEdition"]);
        var synchronize = limited.GetRequiredService<ISynchronizeWorksite>();
        await synchronize.Synchronize("gis", [Worksite("1"), Worksite("2")]);

        // Omitting 1 and 2 would need the delete right and the configuration would need the
        // configuration right, so 3 is expected to be added while nothing is deleted and the
        // configuration is dropped with a log.
        var result = await synchronize.Synchronize("gis", [Worksite("3", configurations: [Configuration("Closed")])]);

        Assert.Equal(new[] { "3" }, result.AddedWorksitesIds);
        Assert.Empty(result.DeletedWorksitesIds);
        Assert.Empty((await StoredAsync(limited))["3"].Configurations);
        Assert.Contains(result.Logs, l => l.Message == "You are not allowed to delete worksites");
        // A blank application name stops the whole call with a single log.
        Assert.Equal("Application name cannot be null or empty", Assert.Single((await synchronize.Synchronize(" ", [])).Logs).Message);
        // With no permission at all, the create is refused with a log tied to worksite 4 and
        // nothing is added.
        await using var reader = await StartAsync([]);
        var refused = await reader.GetRequiredService<ISynchronizeWorksite>().Synchronize("gis", [Worksite("4")]);
        Assert.Equal(("4", "You are not allowed to create worksites"), (Assert.Single(refused.Logs).WorksiteId, refused.Logs.Single().Message));
        Assert.Empty(refused.AddedWorksitesIds);
    }

    [Fact]
    public async Task SynchronizeWithConfigurationsKeepsUnchangedConfigurationsAndReplacesChangedOnes()
    {
        await using var provider = await StartAsync();
        var synchronize = provider.GetRequiredService<ISynchronizeWorksitesAndConfigurations>();
        var first = Worksite("1", configurations: [Configuration("same"), Configuration("changed", constraintId: 3, assetId: Pump)]);
        // A sub-second offset is stored on the first pass; the StartDate assertion below expects
        // the second pass to leave the start at Day exactly.
        first.StartDate = first.StartDate.AddMilliseconds(400);
        await synchronize.Synchronize("gis", Day, Day.AddDays(5), [first, Worksite("2")]);
        var before = (await StoredAsync(provider))["1"].Configurations.ToDictionary(c => c.Label, c => c.Id);

        // "same" is sent unchanged, while "changed" now ends on day 3 instead of day 2.
        var result = await synchronize.Synchronize("gis", Day, Day.AddDays(5),
            [Worksite("1", configurations: [Configuration("same"), Configuration("changed", constraintId: 3, assetId: Pump, toDay: 3)]), Worksite("3")]);

        Assert.Equal(new[] { "1", "3", "2" }, result.UpdatedWorksitesIds.Concat(result.AddedWorksitesIds).Concat(result.DeletedWorksitesIds));
        // Only the changed configuration's old id is reported deleted; the unchanged one keeps its
        // id and the changed one is stored under a new id.
        Assert.Equal(new[] { before["changed"] }, result.DeletedConfigurationIds);
        var stored = await StoredAsync(provider);
        Assert.Equal(Day, stored["1"].StartDate);
        Assert.Equal(before["same"], stored["1"].Configurations.Single(c => c.Label == "same").Id);
        Assert.NotEqual(before["changed"], stored["1"].Configurations.Single(c => c.Label == "changed").Id);
        Assert.Equal(new[] { "1", "3" }, stored.Keys.Order());
    }

    [Fact]
    public async Task SynchronizeWithConfigurationsRefusesABadWindowAndRejectsBadWorksites()
    {
        await using var provider = await StartAsync(AllButChangeStatus);
        var synchronize = provider.GetRequiredService<ISynchronizeWorksitesAndConfigurations>();

        // Worksite 1 ends on day 5, past a window ending on day 2, so the call is refused with one
        // log.
        Assert.Contains("not in the synchronization interval", Assert.Single((await synchronize.Synchronize("gis", Day, Day.AddDays(2), [Worksite("1")])).Logs).Message);
        // A window whose start is after its end is refused before any worksite is looked at.
        Assert.Contains("start date cannot be after", Assert.Single((await synchronize.Synchronize("gis", Day.AddDays(2), Day, [])).Logs).Message);
        // With the window widened to day 9, a worksite whose configuration ends after the worksite
        // itself is rejected whole, unlike the per-configuration drop of ISynchronizeWorksite; bad
        // references inside "ok" drop only those configurations.
        var result = await synchronize.Synchronize("gis", Day, Day.AddDays(9),
        [
            Worksite("ok", configurations: [Configuration("kept", customFields: [new CustomFieldInput { Id = "nope", Value = "1" }]), Configuration("no asset", assetId: Guid.NewGuid()), Configuration("no unit", unitId: 9), Configuration("no constraint", constraintId: 9)]),
            Worksite("outside", configurations: [Configuration("late", toDay: 7)]), Worksite("no name", name: " "), Worksite("no status", statusId: 9), Worksite("planned", statusId: 2)
        ]);

        Assert.Equal(new[] { "ok" }, result.AddedWorksitesIds);
        Assert.Equal(new[] { "kept" }, (await StoredAsync(provider))["ok"].Configurations.Select(c => c.Label));
        // Three warnings are expected, for the unknown asset, unit and constraint; the unknown
        // custom field on "kept" is not among them and is reported as a configuration-level
        // unknown field.
        Assert.Equal(3, Warnings(result, "ok").Count());
        Assert.All(new[] { "outside", "no name", "no status", "planned" }, id => Assert.Single(Warnings(result, id)));
        Assert.IsType<WorksiteConfigurationUnknownField>(Assert.Single(result.UnknownFields));
    }

    [Fact]
    public async Task SynchronizeWithConfigurationsDeactivatesTheWorksitesWhoseImportConflicts()
    {
        await using var provider = await StartAsync();

        // "clash" puts constraints 1 and 2 on the valve over the same days, which the conflict
        // check is expected to flag, while "calm" holds one pump constraint alone.
        var result = await provider.GetRequiredService<ISynchronizeWorksitesAndConfigurations>().Synchronize("gis", Day, Day.AddDays(5),
            [Worksite("clash", configurations: [Configuration("Closed"), Configuration("Opening", constraintId: 2, value: 10)]), Worksite("calm", configurations: [Configuration("Stopped", constraintId: 3, assetId: Pump)])]);

        Assert.Equal(new[] { "clash" }, result.InactiveWorksites);
        var stored = await StoredAsync(provider);
        // Both worksites are stored, and only the clashing one is stored inactive.
        Assert.Equal((false, true), (stored["clash"].IsActive, stored["calm"].IsActive));
    }

    [Fact]
    public async Task AFailedSynchronizationIsRolledBackAndReportsNoChange()
    {
        // Registered after the host's own services, the failing service is the one resolved, since
        // the last registration of a service type wins.
        await using var provider = await StartAsync(replace: services => services.AddTransient<IWorksiteConflictsService, FailingConflictsService>());

        var result = await provider.GetRequiredService<ISynchronizeWorksitesAndConfigurations>().Synchronize("gis", Day, Day.AddDays(5), [Worksite("1")]);

        // The exception is expected to end up as a single log, with nothing reported added and
        // nothing left stored.
        Assert.Empty(result.AddedWorksites);
        Assert.Contains("conflicts unavailable", Assert.Single(result.Logs).Message);
        Assert.Empty(await StoredAsync(provider));
    }

    /// <summary>
    /// Derives from the real conflicts service and re-declares the interface so that its explicit
    /// ManageConflictsOnSynchronize, which always throws, is the member called through
    /// IWorksiteConflictsService.
    /// </summary>
    private sealed class FailingConflictsService : WorksiteConflictsService, IWorksiteConflictsService
    {
        ConflictImportResult IWorksiteConflictsService.ManageConflictsOnSynchronize(ConflictImportContext context) => throw new InvalidOperationException("conflicts unavailable");
    }
}
