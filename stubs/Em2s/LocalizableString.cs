// Stand-in for the framework's RallavikSystems.Em2s localizable string.
namespace RallavikSystems.Em2s;

/// <summary>
/// A text resolved from its resource each time it is read, so it follows the current culture.
/// </summary>
public class LocalizableString
{
    private readonly Func<string> resourceAccessor;

    private LocalizableString(Func<string> resourceAccessor)
    {
        this.resourceAccessor = resourceAccessor;
    }

    public static LocalizableString FromResource(Func<string> resourceAccessor) => new(resourceAccessor);

    public static implicit operator string(LocalizableString value) => value?.resourceAccessor()!;

    public override string ToString() => resourceAccessor();
}
