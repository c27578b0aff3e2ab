/*
 * Tests the manager-level services and the permissions. It covers the worksite details query,
 * copying and deleting data containers, choosing the container through the context getter, merging
 * injected custom field settings, injecting the patrimony, and replacing reference data. It also
 * checks the authorization extensions, found by reflection and called with a fake checker that
 * records each permission asked and grants only one.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Management;
using Lordetro.Aquadvanced.Worksites.Application.Permissions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Em2s.Application.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using RallavikSystems.Em2s;
using Xunit;
using static Lordetro.Aquadvanced.Worksites.Application.Tests.TestHost;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

public class ManagementTests
{
    /// <summary>
    /// The create input has no custom fields; the update that follows sets them. A constraint 2
    /// configuration and a rerouting in mode 3 are then added.
    /// </summary>
    private static async Task<WorksiteOutput> CreateDetailedWorksiteAsync(IServiceProvider provider)
    {
        var worksite = await provider.GetRequiredService<ICreateWorksite>().Execute(new CreateWorksiteInput
        {
            Name = "Works", StartDate = Day, EndDate = Day.AddDays(5), StatusId = 2, OperatorId = 2, CustomReason = "Storm", IsActive = true
        }, "planner");
        await provider.GetRequiredService<IUpdateWorksite>().Execute(worksite.Id, new UpdateWorksiteInput
        {
            Name = "Works", StartDate = Day, EndDate = Day.AddDays(5), StatusId = 2, OperatorId = 2, CustomReason = "Storm", IsActive = true,
            CustomFields = [new CustomFieldInput { Id = "crewSize", Value = "4" }, new CustomFieldInput { Id = "nightWork", Value = "true" }]
        }, "planner");
        await provider.AddConfigurationAsync(worksite.Id, 2);
        await provider.GetRequiredService<IAddWorksiteRerouting>().Execute(worksite.Id, new WorksiteReroutingInput { StartDate = Day, EndDate = Day.AddDays(1), ReroutedSubModel = "A", ReroutedNode = "N1", ModeId = 3, Value = 1 });
        return worksite;
    }

    [Fact]
    public async Task WorksiteDetailsCarryTheLabelsIdsCustomFieldsConfigurationsAndReroutings()
    {
        await using var provider = await StartAsync();
        var worksite = await CreateDetailedWorksiteAsync(provider);

        // The query window Day to Day + 1 overlaps the worksite's five days, so the worksite is
        // the single result.
        var details = Assert.Single(await provider.GetRequiredService<IWorksiteManager>().GetWorksitesAsync(new WorksiteQueryCriteria { StartDate = Day, EndDate = Day.AddDays(1) }));

        // The operator is shown by its label. The reason shows the custom text "Storm", while
        // ReasonId stays null.
        Assert.Equal((worksite.Id, "Contractor", 2, "Storm", (int?)null), (details.Id, details.Operator, details.OperatorId, details.Reason, details.ReasonId));
        Assert.Equal(("Scheduled", 2, "Planned"), (details.Status, details.StatusId, details.SystemStatus));
        // The boolean given as "true" comes back as "True", the text of a .NET bool.
        Assert.Equal(new[] { ("crewSize", "4"), ("nightWork", "True") }, details.CustomFields.Select(f => (f.Id, f.Value)));
        var configuration = Assert.Single(details.Configurations);
        // In the details the asset is shown by its bare name, without the parent prefix that the
        // configuration getter adds.
        Assert.Equal(("Valve V1", Valve, "Opening", 2, "%", 1, 50m), (configuration.Asset, configuration.AssetId, configuration.Constraint, configuration.ConstraintId, configuration.Unit, configuration.UnitId, configuration.Value!.Value));
        Assert.Equal(3, Assert.Single(details.Reroutings).Mode);
        // A query window whose start is after its end is refused with DateRangeException.
        await Assert.ThrowsAsync<DateRangeException>(() => provider.GetRequiredService<IWorksiteManager>().GetWorksitesAsync(new WorksiteQueryCriteria { StartDate = Day.AddDays(1), EndDate = Day }));
    }

    [Fact]
    public async Task DataContainersAreCopiedForAPeriodAndDeleted()
    {
        await using var provider = await StartAsync();
        await provider.CreateWorksiteAsync("Early");
        await provider.GetRequiredService<ICreateWorksite>().Execute(new CreateWorksiteInput { Name = "Late", StartDate = Day.AddDays(20), EndDate = Day.AddDays(21), StatusId = 1 }, "planner");
        var manager = provider.GetRequiredService<IWorksiteManager>();

        // Container 2 is created for Day + 10 to Day + 30, so only "Late" (Day + 20) is copied
        // into it, not "Early".
        await manager.CreateDataContainerAsync(2, Day.AddDays(10), Day.AddDays(30));
        await manager.CloneDataContainerAsync(2, 3);

        var repository = provider.GetRequiredService<IWorksiteRepository>();
        // Cloning 2 into 3 carries the worksite and the two selectable assets.
        Assert.Equal(new[] { "Late" }, (await repository.GetWorksites(Day, Day.AddDays(30), 3)).Select(w => w.Name));
        Assert.Equal(2, (await provider.GetRequiredService<IGetSelectableAssets>().Execute(3)).Count());
        await manager.DeleteDataContainerAsync(3);
        Assert.Empty(await repository.GetWorksites(Day, Day.AddDays(30), 3));
        // Cloning into container 1 or onto itself is refused, and so is deleting container 1.
        await Assert.ThrowsAsync<ArgumentException>(async () => await manager.CloneDataContainerAsync(2, 1));
        await Assert.ThrowsAsync<ArgumentException>(async () => await manager.CloneDataContainerAsync(2, 2));
        await Assert.ThrowsAsync<ArgumentException>(async () => await manager.DeleteDataContainerAsync(1));
    }

    [Fact]
    public async Task TheContextGetterChoosesTheDataContainer()
    {
        // The context getter is replaced with one that returns container 2.
        await using var provider = await StartAsync(replace: services => services.AddSingleton<IWorksiteContextGetter>(new ContextGetter(2)));
        await provider.CreateWorksiteAsync("In 1");
        await provider.GetRequiredService<ICreateWorksite>().Execute(new CreateWorksiteInput { Name = "In 2", StartDate = Day, EndDate = Day, StatusId = 1 }, "planner", 2);

        // With empty criteria the query reads the container named by the context getter, so only
        // "In 2" is returned.
        var details = await provider.GetRequiredService<IWorksiteManager>().GetWorksitesAsync(new WorksiteQueryCriteria());

        Assert.Equal("In 2", Assert.Single(details).Name);
    }

    [Fact]
    public async Task InjectedCustomFieldSettingsAreMergedWithTheStoredOnes()
    {
        await using var provider = await StartAsync();

        await provider.GetRequiredService<IWorksiteManager>().InjectConfiguration(new WorksiteConfiguration
        {
            WorksiteCustomFieldsSettings =
            [
                new NumberCustomFieldsSetting { Id = "crewSize", Label = LocalizableString.FromResource(() => "Crew"), Value = new InputCustomFieldsSettingValue { Order = 9, Tab = LocalizableString.FromResource(() => "Team") } },
                new BooleanCustomFieldsSetting { Id = "permit", Label = LocalizableString.FromResource(() => "Permit"), Value = new BasicCustomFieldsSettingValue { Order = 10 } }
            ]
        });

        var settings = (await provider.GetRequiredService<IGetWorksiteCustomFieldsSettings>().Execute()).ToList();
        // There are 8 settings in all. The two injected ids come last, while the first stored
        // label is kept, so the injection is merged with the stored settings instead of replacing
        // them. The configuration settings keep their 7.
        Assert.Equal(8, settings.Count);
        Assert.Equal(("crewSize", "Crew", "number"), (settings[^2].Id, settings[^2].Label, settings[^2].Type));
        // The setting's value is written as camelCase JSON, with the placeholder null and the tab
        // order left at 0.
        Assert.Equal("{\"placeHolder\":null,\"order\":9,\"tab\":\"Team\",\"tabOrder\":0}", settings[^2].Value);
        Assert.Equal(("permit", "boolean"), (settings[^1].Id, settings[^1].Type));
        Assert.Equal("Contract number", settings[0].Label);
        Assert.Equal(7, (await provider.GetRequiredService<IGetConfigurationCustomFieldsSettings>().Execute()).Count());
    }

    [Fact]
    public async Task InjectedPatrimonyHangsUnknownParentsAndCyclesUnderTheRoot()
    {
        await using var provider = await StartAsync();
        Guid a = Guid.NewGuid(), b = Guid.NewGuid();

        // A's parent is B and B's parent is A, which makes a cycle, and Orphan's parent id is
        // unknown.
        await provider.GetRequiredService<IWorksiteManager>().InjectPatrimony(
        [
            new AssetModel { Id = a, Name = "A", ParentId = b, AssetTypeCode = "VLV", IsSelectable = true },
            new AssetModel { Id = b, Name = "B", ParentId = a, AssetTypeCode = "PMP", IsSelectable = true },
            new AssetModel { Id = Guid.NewGuid(), Name = "Orphan", ParentId = Guid.NewGuid(), AssetTypeCode = "??", IsSelectable = true }
        ]);

        var selectable = await provider.GetRequiredService<IGetSelectableAssets>().Execute();
        // A stays under B, B is hung under the "Patrimony" root, which breaks the cycle, and
        // Orphan goes under the root; the assets keep their input order.
        Assert.Equal(new[] { "B - A", "Patrimony - B", "Patrimony - Orphan" }, selectable.Select(s => s.Label));
        // VLV maps to asset type 1 and PMP to 2, while the unknown code "??" gives 0.
        Assert.Equal(new[] { 1, 2, 0 }, selectable.Select(s => s.AssetTypeId));
    }

    [Fact]
    public async Task ReferenceDataReplacementsDropDuplicatesWithAWarningAndUnknownAssetTypes()
    {
        var logs = new LogCollector();
        await using var provider = await StartAsync(replace: services => services.AddSingleton<ILoggerProvider>(logs));

        // Statuses, operators and worksite custom fields each get a duplicate id. Only the first
        // entry of each is kept, and three warnings starting with "Several" are logged.
        await provider.GetRequiredService<IUpdateStatus>().Execute([new StatusModel { Id = 1, Label = "First" }, new StatusModel { Id = 1, Label = "Second" }]);
        await provider.GetRequiredService<IUpdateOperators>().Execute([new OperatorModel { Id = 4, Label = "Crew" }, new OperatorModel { Id = 4, Label = "Again" }]);
        await provider.GetRequiredService<IUpdateReasons>().Execute([new ReasonModel { Id = 5, Label = "Leak" }]);
        await provider.GetRequiredService<IUpdateUnits>().Execute([new UnitModel { Id = 6, Label = "kPa" }]);
        // The order matters: asset types are replaced with only id 7 before the constraints, so
        // the constraint on type 1 is dropped and constraints for type 1 come back empty.
        await provider.GetRequiredService<IUpdateAssetTypes>().Execute([new AssetTypeModel { Id = 7, Label = "Hydrant", AssetCode = "HYD" }]);
        await provider.GetRequiredService<IUpdateConstraints>().Execute([new UpdateConstraintsInput { Id = 1, Label = "Open", AssetTypeId = 7 }, new UpdateConstraintsInput { Id = 2, Label = "Lost", AssetTypeId = 1 }]);
        await provider.GetRequiredService<IUpdateWorksiteCustomFieldsSettings>().Execute([new UpdateCustomFieldsSettingsInput { Id = "x", Type = "input" }, new UpdateCustomFieldsSettingsInput { Id = "x", Type = "number" }]);
        await provider.GetRequiredService<IUpdateConfigurationCustomFieldsSettings>().Execute([new UpdateCustomFieldsSettingsInput { Id = "y", Type = "date" }]);

        Assert.Equal("First", Assert.Single(await provider.GetRequiredService<IGetStatus>().Execute()).Label);
        Assert.Equal("Crew", Assert.Single(await provider.GetRequiredService<IGetOperators>().Execute()).Label);
        Assert.Equal(5, Assert.Single(await provider.GetRequiredService<IGetReasons>().Execute()).Id);
        Assert.Equal("kPa", Assert.Single(await provider.GetRequiredService<IGetUnits>().Execute()).Label);
        Assert.Equal("Open", Assert.Single(await provider.GetRequiredService<IGetConstraintsByAssetTypeId>().Execute(7)).Label);
        Assert.Empty(await provider.GetRequiredService<IGetConstraintsByAssetTypeId>().Execute(1));
        Assert.Equal("input", Assert.Single(await provider.GetRequiredService<IGetWorksiteCustomFieldsSettings>().Execute()).Type);
        Assert.Equal("date", Assert.Single(await provider.GetRequiredService<IGetConfigurationCustomFieldsSettings>().Execute()).Type);
        Assert.Equal(3, logs.Warnings.Count(w => w.StartsWith("Several")));
        // Both ids are returned in the order they were given.
        Assert.Equal(new[] { 2, 1 }, provider.GetRequiredService<IGetConstraintsByAssetId>().GetFilteredConstraintList(Valve, [2, 1]));
    }

    [Fact]
    public void ThePermissionsAreTheSixOfTheWorksitesScopeWithTheirLabels()
    {
        // Six permissions, all in one scope; their labels give plain text when cast to string.
        Assert.Equal(6, WorksitePermissions.AllPermissions.Length);
        Assert.All(WorksitePermissions.AllPermissions, p => Assert.Equal("aqdvud.worksites", p.Scope));
        Assert.Equal("Edit worksites", (string)WorksitePermissions.WorksiteEdition.Label);
        Assert.Equal("Display the templates library", (string)WorksitePermissions.DisplayTemplatesLibrary.Label);
    }

    [Fact]
    public async Task EachAssertionAsksItsPermissionAndThrowsOnlyWhenRefused()
    {
        // Each authorization assertion is mapped to the one permission it must ask for.
        var expected = new Dictionary<string, string>
        {
            ["AssertThatUserCanAddWorksiteConfiguration"] = "ConfigurationEditionDeletion",
            ["AssertThatUserCanAddWorksiteRerouting"] = "ConfigurationEditionDeletion",
            ["AssertThatUserCanChangeStatus"] = "ChangeStatus",
            ["AssertThatUserCanCloneWorksite"] = "WorksiteEdition",
            ["AssertThatUserCanCreateWorksite"] = "WorksiteEdition",
            ["AssertThatUserCanDeleteWorksite"] = "WorksiteDeletion",
            ["AssertThatUserCanDeleteWorksiteConfiguration"] = "ConfigurationEditionDeletion",
            ["AssertThatUserCanDeleteWorksiteRerouting"] = "ConfigurationEditionDeletion",
            ["AssertThatUserCanExportWorksite"] = "Export",
            ["AssertThatUserCanSelectOtherStatusThanDefault"] = "ChangeStatus",
            ["AssertThatUserCanUpdateWorksite"] = "WorksiteEdition",
            ["AssertThatUserCanUpdateWorksiteConfiguration"] = "ConfigurationEditionDeletion",
            ["AssertThatUserCanUpdateWorksiteRerouting"] = "ConfigurationEditionDeletion",
            ["AssertThatUserCanAccessWorksiteTemplates"] = "DisplayTemplatesLibrary"
        };
        // Every public method whose name starts with AssertThatUserCan is found by reflection and
        // compared as sorted names, so an assertion that is added or renamed without updating the
        // table fails the test.
        var assertions = typeof(AuthorizationCheckerExtensions).GetMethods().Where(m => m.Name.StartsWith("AssertThatUserCan")).ToList();
        Assert.Equal(expected.Keys.Order(), assertions.Select(m => m.Name).Order());

        foreach (var assertion in assertions)
        {
            var checker = new Checker(expected[assertion.Name]);
            // The extensions are static, so they are invoked with a null target and the returned
            // object is awaited as a Task. A checker that grants the expected permission passes,
            // and it must have been asked that permission exactly once.
            await (Task)assertion.Invoke(null, [checker])!;
            Assert.Equal(expected[assertion.Name], Assert.Single(checker.Asked));
            // A checker that grants only "none" makes the same assertion throw ForbiddenException.
            await Assert.ThrowsAsync<ForbiddenException>(() => (Task)assertion.Invoke(null, [new Checker("none")])!);
        }
    }

    /// <summary>
    /// Reports a fixed container, is not read-only, and sets no date bounds.
    /// </summary>
    private sealed class ContextGetter(int dataContainerId) : IWorksiteContextGetter
    {
        public int? DataContainerId => dataContainerId;
        public bool IsReadonly => false;
        public DateTime? MinDate => null;
        public DateTime? MaxDate => null;
    }

    /// <summary>
    /// Records the name of every permission asked and returns true only for the one granted name.
    /// </summary>
    private sealed class Checker(string granted) : IAuthorizationChecker
    {
        public List<string> Asked { get; } = [];

        public Task<bool> HasProfilePermission(ProfilePermission permission)
        {
            Asked.Add(permission.Name);
            return Task.FromResult(permission.Name == granted);
        }
    }
}
