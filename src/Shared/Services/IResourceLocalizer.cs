namespace Lordetro.Aquadvanced.Worksites.Shared.Services;

/// <summary>
/// Reads the localized texts of one resource class.
/// </summary>
public interface IResourceLocalizer<TResource>
{
    string GetValue(string key);
}
