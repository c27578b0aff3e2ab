using System.Globalization;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Shared.ExtensionMethods;

public static class DateTimeExtensions
{
    /// <summary>
    /// ISO 8601 in UTC, for example 2026-03-01T10:15:00Z.
    /// </summary>
    public static string ToUtcIsoString(this DateTime value) => value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

    public static DateTime RoundToMinutes(this DateTime value) => value.Round(TimeSpan.FromMinutes(1));
}
