/*
 * Runs the configuration, rerouting and template use cases end to end: each test awaits StartAsync
 * for a service provider, resolves the use case interfaces from it and reads results back through
 * the getter use cases. A provider is disposed at the end of its test by await using. The tests
 * check that configuration dates are rounded and custom fields are parsed, and that unknown
 * references, bad custom fields and missing rights are refused. They also cover worksites
 * deactivated by a blocking conflict, template configurations that span all time, unit conversion,
 * deletion, reroutings, and templates applied to other data containers.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Management;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;
using static Lordetro.Aquadvanced.Worksites.Application.Tests.TestHost;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

public class ConfigurationJobsTests
{
    /// <summary>
    /// The start (Day + 1 day, 08:07) and end (Day + 2 days, 17:08) deliberately fall off the
    /// quarter hour, so the first test can see where each one is rounded.
    /// </summary>
    private static WorksiteConfigurationInput Input(int constraintId, Guid assetId, params CustomFieldInput[] customFields) => new()
    {
        StartDate = Day.AddDays(1).AddHours(8).AddMinutes(7),
        EndDate = Day.AddDays(2).AddHours(17).AddMinutes(8),
        AssetId = assetId,
        Label = "Setting",
        ConstraintId = constraintId,
        CustomFields = customFields
    };

    [Fact]
    public async Task AddRoundsTheDatesToTheConstraintStepAndKeepsTheCustomFields()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");

        // The custom field arrives as the string "3"; the assertions below expect it back as the
        // number 3.
        var added = await provider.GetRequiredService<IAddWorksiteConfiguration>().Execute(worksite.Id, Input(1, Valve, new CustomFieldInput { Id = "turns", Value = "3" }));

        var stored = await provider.GetRequiredService<IGetWorksiteConfiguration>().Execute(worksite.Id, added.Id);
        // 08:07 comes back as 08:00 and 17:08 as 17:15, which is rounding to the nearest 15
        // minutes: 7 minutes past goes down to the hour, and 8 minutes past goes up to the
        // quarter.
        Assert.Equal((Day.AddDays(1).AddHours(8), Day.AddDays(2).AddHours(17).AddMinutes(15)), (stored.StartDate, stored.EndDate));
        // The expected label joins the parent's name and the asset's name with " - ".
        Assert.Equal("North sector - Valve V1", stored.Asset.Label);
        Assert.Equal(3, Assert.Single(stored.CustomFields).Value);
        // The worksite is alone, so nothing clashes and the flag stays false.
        Assert.False(added.ForceWorksiteToInactive);
    }

    [Fact]
    public async Task AddRefusesUnknownReferencesWrongCustomFieldsAndUsersWithoutTheRight()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        var add = provider.GetRequiredService<IAddWorksiteConfiguration>();

        // Constraint 99, a fresh asset Guid and unit 99 are all unknown references and each gives
        // NotFoundException, while the two bad custom fields give CustomFieldException instead.
        await Assert.ThrowsAsync<NotFoundException>(() => add.Execute(worksite.Id, Input(99, Valve)));
        await Assert.ThrowsAsync<NotFoundException>(() => add.Execute(worksite.Id, Input(1, Guid.NewGuid())));
        await Assert.ThrowsAsync<NotFoundException>(() => add.Execute(worksite.Id, new WorksiteConfigurationInput { AssetId = Valve, ConstraintId = 1, UnitId = 99 }));
        // "unknown" is not a defined custom field id, and "many" cannot be read as a number for
        // "turns".
        await Assert.ThrowsAsync<CustomFieldException>(() => add.Execute(worksite.Id, Input(1, Valve, new CustomFieldInput { Id = "unknown", Value = "x" })));
        await Assert.ThrowsAsync<CustomFieldException>(() => add.Execute(worksite.Id, Input(1, Valve, new CustomFieldInput { Id = "turns", Value = "many" })));

        // This second provider is started with WorksiteEdition only. That is enough to create the
        // worksite, but adding a configuration asks for ConfigurationEditionDeletion according to
        // the permission table in ManagementTests, so it is forbidden.
        await using var reader = await StartAsync(["WorksiteEdition"]);
        var readerWorksite = await reader.CreateWorksiteAsync("Works");
        await Assert.ThrowsAsync<ForbiddenException>(() => reader.AddConfigurationAsync(readerWorksite.Id, 1));
    }

    [Fact]
    public async Task AddingABlockingConflictAddsTheConfigurationAndDeactivatesTheWorksite()
    {
        await using var provider = await StartAsync();
        var first = await provider.CreateWorksiteAsync("First");
        await provider.AddConfigurationAsync(first.Id, 1);
        var second = await provider.CreateWorksiteAsync("Second");

        // Constraint 2 added to the second worksite clashes with constraint 1 already on the
        // first, so the add is flagged as blocking.
        var added = await provider.AddConfigurationAsync(second.Id, 2);

        var stored = await provider.GetRequiredService<IGetWorksite>().Execute(second.Id);
        Assert.True(added.ForceWorksiteToInactive);
        // The configuration is still stored despite the clash; only the worksite's IsActive flag
        // is cleared.
        Assert.False(stored.IsActive);
        Assert.Equal(added.Id, Assert.Single(stored.Configurations!).Id);
    }

    [Fact]
    public async Task ATemplateConfigurationSpansAllTimeInTheTemplateContainer()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        var template = await provider.GetRequiredService<IWorksiteTemplateManager>().CreateWorksiteTemplateAsync(worksite.Id, "planner");

        // The input's dates are ignored for a template: the result spans UtcMinValue to
        // UtcMaxValue.
        var added = await provider.GetRequiredService<IAddWorksiteConfiguration>().Execute(template.Id, Input(1, Valve), isTemplate: true);

        Assert.Equal((DateTimeHelper.UtcMinValue, DateTimeHelper.UtcMaxValue), (added.StartDate, added.EndDate));
        // Template configurations live in TemplateDataContainerId, so reading one back has to name
        // that container; with the default container the lookup would not see it.
        var stored = await provider.GetRequiredService<IGetWorksiteConfiguration>().Execute(template.Id, added.Id, WorksiteConstants.TemplateDataContainerId);
        Assert.Equal(DateTimeHelper.UtcMaxValue, stored.EndDate);
    }

    [Fact]
    public async Task AddAndUpdateConvertAQuantityValueFromItsDisplayUnit()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        // A fresh input is built on each call, so the add, the update and the final date
        // comparison each get an equal but separate object.
        WorksiteConfigurationInput FlowOf36()
        {
            var input = Input(4, Pump);
            input.Value = 36;
            return input;
        }

        // Each call expects exactly one configuration, so after the update this also checks that
        // the update replaced the configuration rather than adding a second one.
        async Task<WorksiteConfigurationOutput> StoredAsync(Guid id)
        {
            var stored = Assert.Single((await provider.GetRequiredService<IGetWorksite>().Execute(worksite.Id)).Configurations!);
            Assert.Equal((id, "m3/h", "Maximum flow"), (stored.Id, stored.Unit, stored.Constraint));
            // 36 in the display unit m3/h is stored as 0.01, which is 36 / 3600, the same flow per
            // second; the output keeps the m3/h label alongside that stored value.
            Assert.Equal(0.01, (double)stored.Value!.Value, 6);
            return stored;
        }

        var added = await provider.GetRequiredService<IAddWorksiteConfiguration>().Execute(worksite.Id, FlowOf36());
        await StoredAsync(added.Id);
        await provider.GetRequiredService<IUpdateWorksiteConfiguration>().Execute(worksite.Id, added.Id, FlowOf36());

        // The stored start equals the input's 08:07 unchanged, so constraint 4 gets no
        // quarter-hour rounding, unlike constraint 1 in the first test.
        Assert.Equal(FlowOf36().StartDate, (await StoredAsync(added.Id)).StartDate);
    }

    [Fact]
    public async Task ConfigurationsAreReadAndDeletedOneOrSeveralAtATime()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        var ids = new List<Guid>();
        for (var day = 0; day < 3; day++)
        {
            // The three configurations cover consecutive one-day ranges, day 0 to 1, day 1 to 2
            // and day 2 to 3.
            ids.Add((await provider.AddConfigurationAsync(worksite.Id, 1, day, day + 1)).Id);
        }

        await provider.GetRequiredService<IDeleteWorksiteConfiguration>().Execute(worksite.Id, ids[0]);
        // A configuration that is gone is reported as NotFoundException when read.
        await Assert.ThrowsAsync<NotFoundException>(() => provider.GetRequiredService<IGetWorksiteConfiguration>().Execute(worksite.Id, ids[0]));
        await provider.GetRequiredService<IDeleteWorksiteConfigurations>().Execute(worksite.Id, ids.Skip(1).ToList());

        Assert.Empty((await provider.GetRequiredService<IGetWorksite>().Execute(worksite.Id)).Configurations!);
        // Deleting the same id a second time gives InvalidOperationException instead, the same
        // exception the domain raises for an unknown configuration id in DomainRulesTests.
        await Assert.ThrowsAsync<InvalidOperationException>(() => provider.GetRequiredService<IDeleteWorksiteConfiguration>().Execute(worksite.Id, ids[0]));
    }

    [Fact]
    public async Task ReroutingsAreAddedReadUpdatedAndDeleted()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        var input = new WorksiteReroutingInput { StartDate = Day, EndDate = Day.AddDays(1), ReroutedSubModel = "A", ReroutedNode = "N1", ModeId = 2, Value = 1.5m };

        var added = await provider.GetRequiredService<IAddWorksiteRerouting>().Execute(worksite.Id, input);
        // The input is changed after the add; the add's output still reports an empty destination
        // node, which is what a missing node is returned as.
        input.DestinationNode = "N9";
        await provider.GetRequiredService<IUpdateWorksiteRerouting>().Execute(worksite.Id, added.Id!.Value, input);

        var stored = await provider.GetRequiredService<IGetWorksiteRerouting>().Execute(worksite.Id, added.Id.Value);
        Assert.Equal(("", "N9", 2, 1.5m), (added.DestinationNode, stored.DestinationNode, stored.ModeId, stored.Value));
        // Updating a rerouting id that does not exist gives InvalidOperationException, whereas
        // reading one after deletion gives NotFoundException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => provider.GetRequiredService<IUpdateWorksiteRerouting>().Execute(worksite.Id, Guid.NewGuid(), input));
        await provider.GetRequiredService<IDeleteWorksiteReroutings>().Execute(worksite.Id, [added.Id.Value]);
        await Assert.ThrowsAsync<NotFoundException>(() => provider.GetRequiredService<IGetWorksiteRerouting>().Execute(worksite.Id, added.Id.Value));
    }

    [Fact]
    public async Task TemplatesAreCreatedListedWithQuantityUnitsAndDeleted()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        await provider.AddConfigurationAsync(worksite.Id, 4, assetId: Pump);
        var templates = provider.GetRequiredService<IWorksiteTemplateManager>();

        var created = await templates.CreateWorksiteTemplateAsync(worksite.Id, "planner");

        // Listing returns the template under the source worksite's name "Works", with its single
        // configuration.
        var listed = Assert.Single(await templates.GetWorksiteTemplatesAsync());
        var configuration = Assert.Single(listed.Configurations);
        Assert.Equal((created.Id, "Works"), (listed.Id, listed.Name));
        // The template configuration starts at UtcMinValue, shows its quantity unit m3/h, and
        // carries the label of the pump asset under its parent.
        Assert.Equal((DateTimeHelper.UtcMinValue, "m3/h", "North sector - Pump P1"), (configuration.StartDate, configuration.Unit, configuration.Asset));
        // A null quantity leaves the value at 5 and gives an empty unit label.
        Assert.Equal((5d, string.Empty), ((FendaVia.Em2s.Quantity?)null).GetConvertedDisplayValueAndUnitLabel(5));
        await templates.DeleteWorksiteTemplateAsync(created.Id);
        Assert.Empty(await templates.GetWorksiteTemplatesAsync());
        // A template that has already been deleted cannot be deleted again: the second delete
        // gives NotFoundException.
        await Assert.ThrowsAsync<NotFoundException>(() => templates.DeleteWorksiteTemplateAsync(created.Id));
    }

    [Fact]
    public async Task ATemplateAppliedToAnotherContainerReportsAndSkipsTheMissingAssets()
    {
        var logs = new LogCollector();
        // The collector is registered as a logger provider so the warning raised while applying
        // the template can be inspected.
        await using var provider = await StartAsync(replace: services => services.AddSingleton<ILoggerProvider>(logs));
        var source = await provider.CreateWorksiteAsync("Source");
        await provider.AddConfigurationAsync(source.Id, 1);
        // The source holds constraint 1 on the default valve and constraint 3 on the pump, and
        // both are copied into the template.
        await provider.AddConfigurationAsync(source.Id, 3, assetId: Pump);
        var templates = provider.GetRequiredService<IWorksiteTemplateManager>();
        var template = await templates.CreateWorksiteTemplateAsync(source.Id, "planner");
        var assets = provider.GetRequiredService<IAssetRepository>();
        // Container 2 is given only the pump, so the valve used by the template is absent there.
        await assets.Update([await assets.GetById(Pump)], 2);
        var target = await provider.GetRequiredService<ICreateWorksite>().Execute(new CreateWorksiteInput { Name = "Target", StartDate = Day.AddDays(3), EndDate = Day.AddDays(4), StatusId = 1, IsActive = true }, "planner", 2);

        // The dry run reports exactly one error, for the valve configuration, before anything is
        // added.
        var error = Assert.IsType<AssetNotFoundTemplateError>(Assert.Single(await templates.GetTemplateConfigurationsThatCannotBeAddedToWorksiteAsync(template.Id, target.Id, 2)));
        var output = await templates.AddTemplateConfigurationToWorksiteAsync(template.Id, target.Id, 2);

        // The asset path names the tree from the "Patrimony" root down to the valve, joined with
        // "-".
        Assert.Equal(("Constraint 1", "Patrimony-North sector-Valve V1"), (error.ConfigurationName, error.AssetPath));
        Assert.False(output.ForceWorksiteToInactive);
        // Applying the template skips the valve configuration, still succeeds, and logs one
        // warning that names the missing asset's path.
        Assert.Contains("Patrimony-North sector-Valve V1", Assert.Single(logs.Warnings));
        var copied = Assert.Single((await provider.GetRequiredService<IGetWorksite>().Execute(target.Id, 2)).Configurations!);
        // The copied pump configuration takes the target worksite's dates, Day + 3 to Day + 4, in
        // place of the template's all-time span.
        Assert.Equal(("Constraint 3", Day.AddDays(3), Day.AddDays(4)), (copied.Label, copied.StartDate, copied.EndDate));
    }

    [Fact]
    public async Task ATemplateIsCheckedForConflictsInTheTargetContainer()
    {
        await using var provider = await StartAsync();
        // Container 2 is created empty, without a date range, so it holds only the two worksites
        // created in it below.
        await provider.GetRequiredService<IWorksiteManager>().CreateDataContainerAsync(2);
        var source = await provider.CreateWorksiteAsync("Source");
        await provider.AddConfigurationAsync(source.Id, 2);
        var templates = provider.GetRequiredService<IWorksiteTemplateManager>();
        var template = await templates.CreateWorksiteTemplateAsync(source.Id, "planner");
        var first = await provider.CreateWorksiteAsync("First", dataContainerId: 2);
        var second = await provider.CreateWorksiteAsync("Second", dataContainerId: 2);

        // The first copy has nothing to clash with in container 2. The second copy clashes with
        // the configuration just placed on the first worksite, so only the second apply is
        // blocking.
        var alone = await templates.AddTemplateConfigurationToWorksiteAsync(template.Id, first.Id, 2);
        var clashing = await templates.AddTemplateConfigurationToWorksiteAsync(template.Id, second.Id, 2);

        Assert.Equal((false, true), (alone.ForceWorksiteToInactive, clashing.ForceWorksiteToInactive));
        var getWorksite = provider.GetRequiredService<IGetWorksite>();
        // The first worksite stays active even though the container 1 source holds the same
        // constraint, so only the worksites of container 2 are checked.
        Assert.Equal((true, false), ((await getWorksite.Execute(first.Id, 2)).IsActive, (await getWorksite.Execute(second.Id, 2)).IsActive));
    }
}
