// Stand-in for the framework's FendaVia.Em2s guard and collection extension methods.
namespace FendaVia.Em2s;

public static class EnumerableExtensions
{
    /// <summary>
    /// Throws ArgumentNullException when the value is null.
    /// </summary>
    public static void IsNotNull<T>(this T value, string parameterName)
    {
        if (value is null)
        {
            throw new ArgumentNullException(parameterName);
        }
    }

    public static bool TrueForAll<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.All(predicate);

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }
}
