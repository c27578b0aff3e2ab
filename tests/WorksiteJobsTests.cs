/*
 * Exercises the worksite use cases one at a time against a fresh test host: create, get, update,
 * delete, clone, list, extended list, export, history and conflict lookup. Worksites come from
 * TestHost.CreateWorksiteAsync, external ones from a synchronization pass, and conflicting pairs
 * from CreateConflictingWorksitesAsync. Updates are built by UpdateInput from a worksite's current
 * output, so each test changes only the fields it names. Permission tests start hosts with
 * narrowed rights and expect ForbiddenException.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Management;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Lordetro.Aquadvanced.Worksites.Application.Tests.TestHost;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

public class WorksiteJobsTests
{
    /// <summary>
    /// Copies the current values so that an update changes only what change sets; custom fields are
    /// sent empty unless change fills them.
    /// </summary>
    private static UpdateWorksiteInput UpdateInput(WorksiteOutput worksite, Action<UpdateWorksiteInput>? change = null)
    {
        var input = new UpdateWorksiteInput
        {
            Name = worksite.Name!,
            Code = worksite.Code!,
            StartDate = worksite.StartDate,
            EndDate = worksite.EndDate,
            StatusId = worksite.StatusId,
            IsActive = worksite.IsActive,
            CustomFields = []
        };
        change?.Invoke(input);
        return input;
    }

    /// <summary>
    /// Creating through synchronization makes the worksite external, with extern id "ext-1" from
    /// the application named in the call.
    /// </summary>
    private static Task<SynchronizationResult> CreateExternalWorksiteAsync(IServiceProvider provider) =>
        provider.GetRequiredService<ISynchronizeWorksite>().Synchronize("gis", [new WorksiteToSynchronized
        {
            Id = "ext-1", Name = "External", StartDate = Day, EndDate = Day.AddDays(5), StatusId = 1, Configurations = [], CustomFields = []
        }]);

    /// <summary>
    /// Worksite B's configuration clashes with A's (same valve, same conflict group), so adding it
    /// forces B inactive.
    /// </summary>
    private static async Task<(WorksiteOutput A, WorksiteOutput B)> CreateConflictingWorksitesAsync(IServiceProvider provider)
    {
        var a = await provider.CreateWorksiteAsync("A");
        await provider.AddConfigurationAsync(a.Id, 1);
        var b = await provider.CreateWorksiteAsync("B");
        var added = await provider.AddConfigurationAsync(b.Id, 2);
        Assert.True(added.ForceWorksiteToInactive);
        // b was read before its configuration forced it inactive, so B is fetched again to return
        // its current state.
        return (a, await provider.GetRequiredService<IGetWorksite>().Execute(b.Id));
    }

    [Fact]
    public async Task CreateStoresTheWorksiteAndAnnouncesIt()
    {
        await using var provider = await StartAsync();
        var messages = new List<UpdateWorksiteMessage>();
        // Subscribing before the create lets the test count every message the create sends.
        provider.GetRequiredService<IWorksitesBusService>().Subscribe<UpdateWorksiteMessage>(m => { messages.Add(m); return ValueTask.CompletedTask; });

        var created = await provider.GetRequiredService<ICreateWorksite>().Execute(new CreateWorksiteInput
        {
            Name = "Main street", StartDate = Day, EndDate = Day.AddDays(1), StatusId = 1, ReasonId = 2, OperatorId = 1, IsActive = true
        }, "planner");

        var stored = await provider.GetRequiredService<IGetWorksite>().Execute(created.Id);
        Assert.Equal(("Main street", 2, 1), (stored.Name, stored.ReasonId, stored.OperatorId));
        // Exactly one update message is expected, and it carries the new worksite's id.
        Assert.Equal(created.Id, Assert.Single(messages).WorksiteId);
    }

    [Fact]
    public async Task CreateNeedsEditionAndChangeStatusOnlyToLeaveProvisional()
    {
        await using var provider = await StartAsync(["WorksiteEdition"]);

        // With edition only, status 1 is allowed but status 2 is refused; with ChangeStatus only,
        // even status 1 is refused.
        await provider.CreateWorksiteAsync("Provisional");
        await Assert.ThrowsAsync<ForbiddenException>(() => provider.CreateWorksiteAsync("Planned", statusId: 2));
        await using var reader = await StartAsync(["ChangeStatus"]);
        await Assert.ThrowsAsync<ForbiddenException>(() => reader.CreateWorksiteAsync("Any"));
    }

    [Fact]
    public async Task CreateRefusesAReasonWithACustomReason()
    {
        await using var provider = await StartAsync();

        // A reason id together with a custom reason breaks a business rule.
        await Assert.ThrowsAsync<WorksiteBusinessRuleException>(() => provider.GetRequiredService<ICreateWorksite>().Execute(new CreateWorksiteInput
        {
            Name = "Both", StartDate = Day, EndDate = Day, StatusId = 1, ReasonId = 1, CustomReason = "Other"
        }, "planner"));
    }

    [Fact]
    public async Task GetOfAnUnknownWorksiteIsNotFound()
    {
        await using var provider = await StartAsync();

        await Assert.ThrowsAsync<NotFoundException>(() => provider.GetRequiredService<IGetWorksite>().Execute(Guid.NewGuid()));
    }

    [Fact]
    public async Task UpdateSavesTheChangeAndWritesItsHistory()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Old name");

        // The name and the status change in one update, so two history entries are expected, with
        // the status recorded by its labels.
        await provider.GetRequiredService<IUpdateWorksite>().Execute(worksite.Id, UpdateInput(worksite, i => { i.Name = "New name"; i.StatusId = 2; }), "editor");

        Assert.Equal(("New name", 2), ((await provider.GetRequiredService<IGetWorksite>().Execute(worksite.Id)) is var w ? (w.Name, w.StatusId) : default));
        var histories = (await provider.GetRequiredService<IGetWorksiteHistories>().Execute(worksite.Id)).ToList();
        Assert.Contains(histories, h => h.FieldName == "Name" && h.OldValue == "Old name" && h.NewValue == "New name" && h.User == "editor");
        Assert.Contains(histories, h => h.FieldName == "Status" && h.OldValue == "Draft" && h.NewValue == "Scheduled");
    }

    [Fact]
    public async Task UpdateAsksChangeStatusOnlyWhenTheStatusChanges()
    {
        await using var provider = await StartAsync(["WorksiteEdition"]);
        var worksite = await provider.CreateWorksiteAsync("Works");
        var update = provider.GetRequiredService<IUpdateWorksite>();

        // A rename passes without ChangeStatus; the second input, built from the original output,
        // changes the status and is refused.
        await update.Execute(worksite.Id, UpdateInput(worksite, i => i.Name = "Renamed"), "editor");
        await Assert.ThrowsAsync<ForbiddenException>(() => update.Execute(worksite.Id, UpdateInput(worksite, i => i.StatusId = 2), "editor"));
    }

    [Fact]
    public async Task AnExternalWorksiteKeepsItsOwnFieldsAndCannotBeDeleted()
    {
        await using var provider = await StartAsync();
        await CreateExternalWorksiteAsync(provider);
        // A window of a single instant at Day still finds the worksite spanning Day to day 5.
        var external = (await provider.GetRequiredService<IGetWorksites>().Execute(Day, Day)).Single();
        var worksite = await provider.GetRequiredService<IGetWorksite>().Execute(external.Id);

        // Changing the code is allowed on an external worksite, while a new name or a delete each
        // throw their own exception.
        await provider.GetRequiredService<IUpdateWorksite>().Execute(worksite.Id, UpdateInput(worksite, i => i.Code = "C-1"), "editor");
        await Assert.ThrowsAsync<ForbiddenToUpdateExternalWorksiteException>(() =>
            provider.GetRequiredService<IUpdateWorksite>().Execute(worksite.Id, UpdateInput(worksite, i => i.Name = "Changed"), "editor"));
        await Assert.ThrowsAsync<ForbiddenToDeleteExternalWorksiteException>(() => provider.GetRequiredService<IDeleteWorksite>().Execute(worksite.Id));
    }

    [Fact]
    public async Task ActivatingAWorksiteWithBlockingConflictsIsRefused()
    {
        await using var provider = await StartAsync();
        var (_, b) = await CreateConflictingWorksitesAsync(provider);

        // B is inactive because of A's configuration, so turning it active is refused, and the
        // exception data lists A with its clashing configuration.
        var refused = await Assert.ThrowsAsync<ConflictValidationException>(() =>
            provider.GetRequiredService<IUpdateWorksite>().Execute(b.Id, UpdateInput(b, i => i.IsActive = true), "editor"));

        var conflict = Assert.Single(Assert.IsType<ConflictExceptionOutput>(refused.ExceptionData).Data);
        Assert.Equal("A", conflict.Name);
        Assert.Equal("Constraint 1", Assert.Single(conflict.Configurations).Label);
    }

    [Fact]
    public async Task DeleteRemovesTheWorksite()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");

        await provider.GetRequiredService<IDeleteWorksite>().Execute(worksite.Id);

        await Assert.ThrowsAsync<NotFoundException>(() => provider.GetRequiredService<IGetWorksite>().Execute(worksite.Id));
    }

    [Fact]
    public async Task CloneCopiesTheWorksiteWithTheSuffixTheInitialStatusAndNewIds()
    {
        await using var provider = await StartAsync();
        // The source is created with status 2, so the clone's status 1 shows the reset to the
        // initial status.
        var source = await provider.CreateWorksiteAsync("Works", statusId: 2);
        var configuration = await provider.AddConfigurationAsync(source.Id, 1);
        var messages = new List<UpdateWorksiteMessage>();
        provider.GetRequiredService<IWorksitesBusService>().Subscribe<UpdateWorksiteMessage>(m => { messages.Add(m); return ValueTask.CompletedTask; });

        var copy = await provider.GetRequiredService<ICloneWorksite>().Execute(source.Id, "cloner");

        Assert.Equal(("Works - Copy", 1), (copy.Name, copy.StatusId));
        // The copied configuration gets a new id, while the source keeps its own, as the last
        // assertion checks.
        Assert.NotEqual(configuration.Id, Assert.Single(copy.Configurations!).Id);
        Assert.Equal(copy.Id, Assert.Single(messages).WorksiteId);
        Assert.Equal("cloner", (await provider.GetRequiredService<IWorksiteRepository>().GetById(copy.Id)).CreationUser);
        Assert.Equal(configuration.Id, Assert.Single((await provider.GetRequiredService<IGetWorksite>().Execute(source.Id)).Configurations!).Id);
    }

    [Fact]
    public async Task ListGivesThePeriodConfigurationsTheStatusHistoryAndTheConflictStatus()
    {
        await using var provider = await StartAsync();
        var (a, b) = await CreateConflictingWorksitesAsync(provider);
        // A gets a second configuration on the pump over days 4 to 5, outside the listed window
        // from Day to day 2, so only one configuration is listed.
        await provider.AddConfigurationAsync(a.Id, 3, fromDay: 4, toDay: 5, assetId: Pump);
        await provider.GetRequiredService<IUpdateWorksite>().Execute(a.Id, UpdateInput(a, i => i.StatusId = 2), "editor");

        var worksites = (await provider.GetRequiredService<IGetWorksites>().Execute(Day, Day.AddDays(2))).ToDictionary(w => w.Name);

        Assert.Single(worksites["A"].Configurations);
        // Status history runs newest first, and the earlier Draft entry is closed with an end
        // date.
        Assert.Equal(new[] { "Scheduled", "Draft" }, worksites["A"].StatusHistory.Select(s => s.Label));
        Assert.NotNull(worksites["A"].StatusHistory.Last().EndDate);
        // A is expected to carry a non-blocking conflict status, and B, the worksite forced
        // inactive, a blocking one.
        Assert.Equal(WorksiteConflictStatus.NonBlocking, worksites["A"].ConflictStatus);
        Assert.Equal(WorksiteConflictStatus.Blocking, worksites["B"].ConflictStatus);
        // A window whose start is after its end throws DateRangeException.
        await Assert.ThrowsAsync<DateRangeException>(() => provider.GetRequiredService<IGetWorksites>().Execute(Day.AddDays(1), Day));
    }

    [Fact]
    public async Task ExtendedListGivesOneEntryPerCustomFieldSettingWithOrWithoutAStatusFilter()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        // crewSize is set through an update and comes back as the number 4, among one entry for
        // each of the seven worksite field settings, set or not.
        await provider.GetRequiredService<IUpdateWorksite>().Execute(worksite.Id, UpdateInput(worksite, i => i.CustomFields = [new CustomFieldInput { Id = "crewSize", Value = "4" }]), "editor");
        await provider.AddConfigurationAsync(worksite.Id, 1);
        var extended = provider.GetRequiredService<IGetWorksitesExtended>();

        var output = Assert.Single(await extended.Execute(Day, Day.AddDays(5), null));

        Assert.Equal(7, output.CustomFields.Count());
        Assert.Equal(4, output.CustomFields.Single(f => f.Id == "crewSize").Value);
        // The configuration likewise lists one entry per configuration field setting.
        Assert.Equal(7, Assert.Single(output.Configurations).CustomFields!.Count());
        // The worksite has status 1, which maps to provisional, so a filter on the planned system
        // status returns nothing.
        Assert.Empty(await extended.Execute(Day, Day.AddDays(5), [SystemStatus.Planned]));
    }

    [Fact]
    public async Task ExportRowsAreAsWideAsTheHeadersWithReroutingColumnsOnlyWhenActive()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        await provider.AddConfigurationAsync(worksite.Id, 1);
        await provider.GetRequiredService<IAddWorksiteRerouting>().Execute(worksite.Id, new WorksiteReroutingInput { StartDate = Day, EndDate = Day.AddDays(1), ReroutedSubModel = "A", ReroutedNode = "N1", ModeId = 1, Value = 3 });

        var export = await provider.GetRequiredService<IGetWorksitesForExport>().Execute(Day, Day.AddDays(5));

        // With rerouting active there are 40 headers and every row has 40 cells; one worksite
        // holding one configuration and one rerouting is expected to give two rows.
        Assert.Equal(40, export.Headers.Count());
        Assert.Equal("Configuration start date", export.Headers.ElementAt(18));
        Assert.Equal(2, export.Rows.Count());
        Assert.All(export.Rows, r => Assert.Equal(40, r.RowData.Count()));

        // With rerouting turned off in settings, 8 columns drop: 40 minus 8 gives 32.
        await using var withoutRerouting = await StartAsync(settings: new() { ["Worksite:ReroutingIsActive"] = "false" });
        await withoutRerouting.CreateWorksiteAsync("Works");
        var narrow = await withoutRerouting.GetRequiredService<IGetWorksitesForExport>().Execute(Day, Day.AddDays(5));
        Assert.Equal(32, narrow.Headers.Count());
        Assert.Equal(32, Assert.Single(narrow.Rows).RowData.Count());
    }

    [Fact]
    public async Task ExportNeedsTheExportRight()
    {
        await using var provider = await StartAsync(["WorksiteEdition"]);

        var refused = await Assert.ThrowsAsync<ForbiddenException>(() => provider.GetRequiredService<IGetWorksitesForExport>().Execute(Day, Day));
        // The refusal message names the export right.
        Assert.Contains("export", refused.Message);
    }

    [Fact]
    public async Task HistoryFieldNamesAreLocalized()
    {
        await using var provider = await StartAsync();
        var worksite = await provider.CreateWorksiteAsync("Works");
        // Changing the start date and the active flag is expected to give two history entries
        // named by their display labels, in that order.
        await provider.GetRequiredService<IUpdateWorksite>().Execute(worksite.Id, UpdateInput(worksite, i => { i.StartDate = Day.AddDays(1); i.IsActive = false; }), "editor");

        var fieldNames = (await provider.GetRequiredService<IGetWorksiteHistories>().Execute(worksite.Id)).Select(h => h.FieldName);

        Assert.Equal(new[] { "Start date", "Active" }, fieldNames);
    }

    [Fact]
    public async Task ConflictsAreForecastInTheWorksiteDataContainer()
    {
        await using var provider = await StartAsync();
        var (a, b) = await CreateConflictingWorksitesAsync(provider);
        // Container 1 is copied to container 2 before A is deleted from container 1, the default.
        await provider.GetRequiredService<IWorksiteManager>().CloneDataContainerAsync(1, 2);
        await provider.GetRequiredService<IDeleteWorksite>().Execute(a.Id);

        var conflicts = provider.GetRequiredService<IGetWorksiteConflicts>();

        // In the default container A is gone, so B shows no conflict; in container 2 A remains and
        // blocks B.
        Assert.Empty((await conflicts.Execute(b.Id)).Conflicts);
        var conflict = Assert.Single((await conflicts.Execute(b.Id, 2)).Conflicts);
        Assert.Equal((a.Id.ToString(), true), (conflict.ConflictWorksiteId, conflict.BlockingConflict));
    }
}
