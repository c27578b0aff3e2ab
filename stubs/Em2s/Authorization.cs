// Stand-in for the framework's Lordetro.Em2s.Application.Authorization types; the host hands in
// the real checker.
using RallavikSystems.Em2s;

namespace Lordetro.Em2s.Application.Authorization;

/// <summary>
/// Tells whether the current user holds a permission.
/// </summary>
public interface IAuthorizationChecker
{
    Task<bool> HasProfilePermission(ProfilePermission permission);
}

/// <summary>
/// A permission of a profile: its scope, its name and its display label.
/// </summary>
public class ProfilePermission
{
    private ProfilePermission(string scope, string name, LocalizableString label)
    {
        Scope = scope;
        Name = name;
        Label = label;
    }

    public string Scope { get; }

    public string Name { get; }

    public LocalizableString Label { get; }

    public static ProfilePermission Create(string scope, string name, LocalizableString label) => new(scope, name, label);
}
