namespace Lordetro.Aquadvanced.Worksites.Domain;

public static class DateTimeHelper
{
    /// <summary>
    /// The open bounds of a template configuration.
    /// </summary>
    public static readonly DateTime UtcMinValue = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
    public static readonly DateTime UtcMaxValue = DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);

    /// <summary>
    /// Rounds to the nearest multiple of the interval, halves up, keeping the kind; with 15 minutes
    /// 10:07 gives 10:00 and 10:08 gives 10:15. The open bounds are left as they are.
    /// </summary>
    public static DateTime Round(this DateTime dateTime, TimeSpan interval)
    {
        if (dateTime == UtcMinValue || dateTime == UtcMaxValue)
        {
            return dateTime;
        }

        var ticks = (dateTime.Ticks + interval.Ticks / 2) / interval.Ticks * interval.Ticks;
        return new DateTime(ticks, dateTime.Kind);
    }

    public static DateTime RoundToSeconds(DateTime dateTime) => Round(dateTime, TimeSpan.FromSeconds(1));
}
