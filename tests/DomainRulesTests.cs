/*
 * Tests the domain rules directly, without a service provider: the date range rules, adding,
 * updating and deleting configurations with range checks on a Worksite, looking up reroutings by
 * id, SetDates, SetReason, and DateTimeHelper.Round with its template bounds.
 */
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;
using Xunit;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

public class DomainRulesTests
{
    /// <summary>
    /// A fixed UTC day makes the expected rounding results and their DateTimeKind exact.
    /// </summary>
    private static readonly DateTime Day1 = new(2026, 3, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The worksite spans Day1 to Day1 + 10 days, and its configurations have to fit inside that
    /// span.
    /// </summary>
    private static Worksite NewWorksite() =>
        new("Works", Day1, Day1.AddDays(10), "user", Day1, new Status("Provisional", SystemStatus.Provisional) { Id = 1 });

    private static Configuration NewConfiguration(DateTime start, DateTime end, Guid? id = null) =>
        new(start, end, new Asset("Pump", true) { Id = Guid.NewGuid() }, "Closed", new Constraint("Closing", new AssetType("Pump", "PMP"), null, null, null, null, null, null) { Id = 1 })
        {
            Id = id ?? Guid.NewGuid()
        };

    private static Rerouting NewRerouting(Guid id) => new(Day1, Day1.AddDays(1), "A", "N1", "B", "N2", (ReroutingMode)1, 2m) { Id = id };

    [Fact]
    public void DateRangeRuleRefusesAStartAfterTheEndAndAcceptsEqualDates()
    {
        var rule = new DateRangeValidationRule();

        // A start after the end is refused, while equal start and end are accepted.
        Assert.Throws<WorksiteBusinessRuleException>(() => rule.Evaluate(Day1.AddDays(1), Day1));
        rule.Evaluate(Day1, Day1);
    }

    [Fact]
    public void ConfigurationRangeRuleTellsAnInvertedRangeFromOneOutsideTheWorksite()
    {
        var rule = new WorksiteConfigurationDateRangeValidationRule();

        // The arguments are the worksite's range followed by the configuration's range. An
        // inverted configuration gives WorksiteBusinessRuleException, a range that sticks out on
        // either side gives OverlapValidationException, and bounds equal to the worksite's are
        // accepted.
        Assert.Throws<WorksiteBusinessRuleException>(() => rule.Evaluate(Day1, Day1.AddDays(10), Day1.AddDays(3), Day1.AddDays(2)));
        Assert.Throws<OverlapValidationException>(() => rule.Evaluate(Day1, Day1.AddDays(10), Day1.AddDays(-1), Day1.AddDays(2)));
        Assert.Throws<OverlapValidationException>(() => rule.Evaluate(Day1, Day1.AddDays(10), Day1.AddDays(2), Day1.AddDays(11)));
        rule.Evaluate(Day1, Day1.AddDays(10), Day1, Day1.AddDays(10));
    }

    [Fact]
    public void AddConfigurationChecksTheRangeExceptForTemplates()
    {
        var worksite = NewWorksite();

        // Days 5 to 20 run past the worksite's end, so this configuration is refused and is not
        // added; the single configuration at the end is the template one.
        Assert.Throws<OverlapValidationException>(() => worksite.AddConfiguration(NewConfiguration(Day1.AddDays(5), Day1.AddDays(20))));
        worksite.AddConfiguration(NewConfiguration(DateTimeHelper.UtcMinValue, DateTimeHelper.UtcMaxValue), isTemplate: true);

        Assert.Single(worksite.Configurations);
    }

    [Fact]
    public void UpdateConfigurationReplacesTheOneWithTheSameIdAndChecksItsRange()
    {
        var worksite = NewWorksite();
        var id = Guid.NewGuid();
        worksite.AddConfiguration(NewConfiguration(Day1, Day1.AddDays(1), id));
        var replacement = NewConfiguration(Day1.AddDays(2), Day1.AddDays(3), id);

        // The replacement is found by its id and takes the place of the stored configuration in
        // the list.
        worksite.UpdateConfiguration(replacement, false);

        Assert.Same(replacement, Assert.Single(worksite.Configurations));
        // A range of 30 days exceeds the worksite's 10, so the update is refused.
        Assert.Throws<OverlapValidationException>(() => worksite.UpdateConfiguration(NewConfiguration(Day1, Day1.AddDays(30), id), false));
    }

    [Fact]
    public void UnknownConfigurationOrReroutingIdsAreRefused()
    {
        var worksite = NewWorksite();
        var reroutingId = Guid.NewGuid();
        worksite.AddRerouting(NewRerouting(reroutingId));

        // Every id that is not on the worksite gives InvalidOperationException, for configurations
        // and reroutings alike.
        Assert.Throws<InvalidOperationException>(() => worksite.UpdateConfiguration(NewConfiguration(Day1, Day1.AddDays(1)), false));
        Assert.Throws<InvalidOperationException>(() => worksite.DeleteConfiguration(Guid.NewGuid()));
        Assert.Throws<InvalidOperationException>(() => worksite.UpdateRerouting(NewRerouting(Guid.NewGuid())));
        Assert.Throws<InvalidOperationException>(() => worksite.DeleteRerouting(Guid.NewGuid()));

        worksite.DeleteRerouting(reroutingId);
        Assert.Empty(worksite.Reroutings);
    }

    [Fact]
    public void SetDatesKeepsTheConfigurationsInsideUnlessTheyAreReplacedNow()
    {
        var worksite = NewWorksite();
        worksite.AddConfiguration(NewConfiguration(Day1.AddDays(1), Day1.AddDays(2)));

        // Moving the start to day 5 would leave the day 1 to 2 configuration outside, so without
        // withNow this is refused.
        Assert.Throws<OverlapValidationException>(() => worksite.SetDates(Day1.AddDays(5), Day1.AddDays(10), withNow: false));
        Assert.Throws<WorksiteBusinessRuleException>(() => worksite.SetDates(Day1.AddDays(5), Day1, withNow: true));
        // Neither failed call changed the start date.
        Assert.Equal(Day1, worksite.StartDate);

        // With withNow the same dates are accepted despite the configuration outside them.
        worksite.SetDates(Day1.AddDays(5), Day1.AddDays(10), withNow: true);
        Assert.Equal(Day1.AddDays(5), worksite.StartDate);
    }

    [Fact]
    public void SetReasonRefusesAReasonAndACustomReasonTogether()
    {
        var worksite = NewWorksite();

        // A reason and a custom reason given together are refused; a null reason with a custom
        // reason is accepted.
        Assert.Throws<WorksiteBusinessRuleException>(() => worksite.SetReason(new Reason("Leak"), "Other"));
        worksite.SetReason(null, "Other");

        Assert.Null(worksite.Reason);
        Assert.Equal("Other", worksite.CustomReason);
    }

    [Fact]
    public void RoundGoesToTheNearestMultipleAndKeepsTheKind()
    {
        var quarter = TimeSpan.FromMinutes(15);

        // 10:07 rounds down to 10:00, and 10:08 rounds up to 10:15.
        Assert.Equal(new DateTime(2026, 3, 1, 10, 0, 0, DateTimeKind.Utc), new DateTime(2026, 3, 1, 10, 7, 0, DateTimeKind.Utc).Round(quarter));
        var up = DateTimeHelper.Round(new DateTime(2026, 3, 1, 10, 8, 0, DateTimeKind.Utc), quarter);
        // The expected value has an unspecified Kind; DateTime equality compares ticks only, so
        // the Kind is checked on its own on the next line.
        Assert.Equal(new DateTime(2026, 3, 1, 10, 15, 0), up);
        Assert.Equal(DateTimeKind.Utc, up.Kind);
    }

    [Fact]
    public void RoundLeavesTheTemplateBoundsAsTheyAre()
    {
        Assert.Equal(DateTimeHelper.UtcMinValue, DateTimeHelper.UtcMinValue.Round(TimeSpan.FromMinutes(15)));
        Assert.Equal(DateTimeHelper.UtcMaxValue, DateTimeHelper.UtcMaxValue.Round(TimeSpan.FromMinutes(15)));
    }
}
