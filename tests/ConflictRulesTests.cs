/*
 * Tests WorksiteConflictsService on worksites built in memory. Their configurations are turned
 * into RegisteredConstraint rows, and each service call is checked against those rows with one or
 * more candidate configurations or worksites. The tests cover which pairs of configurations clash,
 * how periods overlap, which forecast and blocking conflicts are returned, and the order in which
 * an import deactivates worksites.
 */
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Domain;
using Xunit;
using static Lordetro.Aquadvanced.Worksites.Application.Tests.TestHost;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

public class ConflictRulesTests
{
    /// <summary>
    /// Configurations default to this one valve, so whether two of them clash depends on the
    /// constraint, the group, the value and the hours.
    /// </summary>
    private static readonly Asset Valve = new("Valve", true) { Id = Guid.NewGuid() };
    private static readonly AssetType ValveType = new("Valve", "VLV") { Id = 1 };
    private readonly WorksiteConflictsService service = new();

    /// <summary>
    /// The constraint id also names the constraint and the label. The group is optional, and the
    /// hours count from Day, from 0 to 10 by default.
    /// </summary>
    private static Configuration Config(int constraintId, int? group = null, decimal? value = null, int fromHour = 0, int toHour = 10, Asset? asset = null) =>
        new(Day.AddHours(fromHour), Day.AddHours(toHour), asset ?? Valve, $"c{constraintId}", new Constraint($"k{constraintId}", ValveType, group, null, null, null, null, null) { Id = constraintId })
        {
            Id = Guid.NewGuid(),
            Value = value
        };

    private static Worksite Site(string externId, bool isActive, params Configuration[] configurations)
    {
        var worksite = new Worksite(externId, Day, Day.AddDays(1), "user", Day, new Status("Draft", SystemStatus.Provisional)) { Id = Guid.NewGuid(), ExternId = externId, IsActive = isActive };
        foreach (var configuration in configurations)
        {
            // isTemplate: true skips the check that keeps a configuration inside the worksite's
            // dates (see DomainRulesTests), so any hours can be placed on a one-day worksite.
            worksite.AddConfiguration(configuration, isTemplate: true);
        }

        return worksite;
    }

    /// <summary>
    /// Each configuration becomes one row that carries its worksite's id and active flag, so a
    /// worksite's active state is copied into its rows here.
    /// </summary>
    private static List<RegisteredConstraint> Registered(params Worksite[] worksites) =>
        worksites.SelectMany(w => w.Configurations.Select(c => new RegisteredConstraint
        {
            WorksiteId = w.Id!.Value,
            WorksiteIsActive = w.IsActive,
            ConfigurationId = c.Id!.Value,
            ConfigurationStartDate = c.StartDate,
            ConfigurationEndDate = c.EndDate,
            AssetId = c.Asset!.Id!.Value,
            ConstraintId = c.Constraint!.Id!.Value,
            ConstraintConflictGroupID = c.Constraint.ConstraintConflictGroupID,
            ConstraintValue = c.Value
        })).ToList();

    [Fact]
    public void ASameGroupTwoUngroupedConstraintsOrAnotherValueOfTheSameConstraintClash()
    {
        var stored = Registered(Site("s", true, Config(1, group: 7), Config(3), Config(4, value: 5)));

        // Same group 7 clashes. An ungrouped 5 clashes with the ungrouped 3 and 4. Constraint 4
        // with value 6 clashes with its own value 5, but value 5 does not.
        Assert.True(service.HasConflicts(stored, Config(2, group: 7)));
        Assert.True(service.HasConflicts(stored, Config(5)));
        Assert.True(service.HasConflicts(Registered(Site("s", true, Config(4, value: 5))), Config(4, value: 6)));
        Assert.False(service.HasConflicts(Registered(Site("s", true, Config(4, value: 5))), Config(4, value: 5)));
        // Groups 7 and 8 do not clash, and neither do a grouped and an ungrouped constraint,
        // another asset, or a null list of rows.
        Assert.False(service.HasConflicts(Registered(Site("s", true, Config(1, group: 7))), Config(2, group: 8)));
        Assert.False(service.HasConflicts(Registered(Site("s", true, Config(1, group: 7))), Config(2)));
        Assert.False(service.HasConflicts(stored, Config(5, asset: new Asset("Other", true) { Id = Guid.NewGuid() })));
        Assert.False(service.HasConflicts(null!, Config(5)));
    }

    [Fact]
    public void TouchingEndsDoNotOverlapAndTemplateBoundsAreOpen()
    {
        var stored = Registered(Site("s", true, Config(1, fromHour: 0, toHour: 10)));
        var open = new Configuration(DateTimeHelper.UtcMinValue, DateTimeHelper.UtcMaxValue, Valve, "open", new Constraint("k1", ValveType, null, null, null, null, null, null) { Id = 1 }) { Id = Guid.NewGuid(), Value = 1 };

        // Hours 10 to 12 only touch the stored 0 to 10 and pass; 9 to 12 overlaps by one hour and
        // clashes.
        Assert.False(service.HasConflicts(stored, Config(2, fromHour: 10, toHour: 12)));
        Assert.True(service.HasConflicts(stored, Config(2, fromHour: 9, toHour: 12)));
        // A configuration spanning UtcMinValue to UtcMaxValue overlaps hours 30 to 40, so
        // constraint 1 with value 2 clashes with it with value 1.
        Assert.True(service.HasConflicts(Registered(Site("t", true, open)), Config(1, value: 2, fromHour: 30, toHour: 40)));
    }

    [Fact]
    public void ForecastsMarkAsBlockingTheClashesWithActiveWorksitesAndWithTheWorksiteItself()
    {
        var active = Site("active", true, Config(1, fromHour: 0, toHour: 4));
        var inactive = Site("inactive", false, Config(2, fromHour: 4, toHour: 8));
        var current = Site("current", false, Config(3, fromHour: 0, toHour: 8), Config(4, fromHour: 6, toHour: 10));
        var stored = Registered(active, inactive, current);

        var forecast = service.GetForecastConflicts(stored, current);

        // Counting the clashes: c3 (0-8) meets active c1 (0-4), inactive c2 (4-8) and its sibling
        // c4 (6-10). c4 meets c2 and c3 but not c1. That makes 3 + 2 = 5.
        Assert.Equal(5, forecast.Count);
        Assert.True(forecast.Single(c => c.RegisteredConstraint.WorksiteId == active.Id).BlockingConflict);
        // A clash with a worksite that is not active is reported but is not blocking, while
        // clashes inside the same worksite always are.
        Assert.False(forecast.Single(c => c.RegisteredConstraint.WorksiteId == inactive.Id && c.ConfigurationId == current.Configurations.First().Id).BlockingConflict);
        Assert.All(forecast.Where(c => c.RegisteredConstraint.WorksiteId == current.Id), c => Assert.True(c.BlockingConflict));
        // Forecasting several worksites at once returns the sum of their separate forecasts.
        Assert.Equal(forecast.Count + service.GetForecastConflicts(stored, active).Count, service.GetConflicts(stored, [current, active]).Count);
    }

    [Fact]
    public void BlockingConflictsCountOtherWorksitesOnlyWhenBothAreActive()
    {
        var other = Site("other", true, Config(1, fromHour: 0, toHour: 10));
        var current = Site("current", true, Config(2, fromHour: 0, toHour: 4), Config(3, fromHour: 2, toHour: 6));
        var stored = Registered(other, current);

        // Distinct rows that clash with the current worksite: the other worksite's c1, plus c2 and
        // c3, which overlap each other from 2 to 4, giving 3. With c2 as the only candidate the
        // rows are c1 and c3, giving 2.
        Assert.Equal(3, service.GetBlockingConflicts(stored, current).Count);
        Assert.Equal(2, service.GetBlockingConflicts(stored, current, current.Configurations.First()).Count);
        current.IsActive = false;
        // Once the current worksite is inactive, the other worksite no longer counts and only its
        // own rows remain.
        Assert.All(service.GetBlockingConflicts(stored, current), rc => Assert.Equal(current.Id, rc.WorksiteId));
    }

    [Fact]
    public void AnImportDeactivatesInnerClashesThenAddedThenUpdatedWorksitesInTurn()
    {
        var assets = Enumerable.Range(1, 4).Select(i => new Asset($"A{i}", true) { Id = Guid.NewGuid() }).ToArray();
        // inner clashes with itself from hour 2 to 4. added meets unmodified on A2, updatedA and
        // updatedB hold different values of constraint 5 on A3, and updatedC meets untouched on
        // A4.
        var inner = Site("inner", true, Config(1, toHour: 4, asset: assets[0]), Config(2, fromHour: 2, toHour: 6, asset: assets[0]));
        var added = Site("added", true, Config(3, toHour: 2, asset: assets[1]));
        var unmodified = Site("unmodified", true, Config(1, toHour: 2, asset: assets[1]));
        var updatedA = Site("updatedA", true, Config(5, value: 1, asset: assets[2]));
        var updatedB = Site("updatedB", true, Config(5, value: 2, asset: assets[2]));
        var updatedC = Site("updatedC", true, Config(6, asset: assets[3]));
        var untouched = Site("untouched", true, Config(7, asset: assets[3]));
        var updatedD = Site("updatedD", true, Config(8, toHour: 4, asset: assets[0]));
        var worksites = new[] { inner, added, unmodified, updatedA, updatedB, updatedC, untouched, updatedD };
        var stored = Registered(worksites);

        // The two lists name the added and the updated worksites by extern id; unmodified and
        // untouched are in neither list.
        var result = service.ManageConflictsOnSynchronize(new ConflictImportContext(Day, Day.AddDays(1), stored, ["inner", "added"], ["updatedA", "updatedB", "updatedC", "updatedD"], worksites));

        // In each clash, the worksite that was added or updated is deactivated and the other one
        // is kept.
        Assert.Equal(new[] { "inner", "added", "updatedA", "updatedB", "updatedC" }, result.InactiveWorksitesIds);
        Assert.True(unmodified.IsActive && untouched.IsActive && updatedD.IsActive);
        // inner's rows are marked inactive, so when updatedD is checked later it has no active
        // clash on A1 and stays active.
        Assert.All(stored.Where(r => r.WorksiteId == inner.Id), r => Assert.False(r.WorksiteIsActive));
    }
}
