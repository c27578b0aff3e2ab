using System.Resources;

namespace Lordetro.Aquadvanced.Worksites.Shared.Services;

/// <summary>
/// Reads the resource embedded under the resource class's full name, in the current UI culture; a
/// missing key gives the key itself.
/// </summary>
internal class ResourceLocalizer<TResource> : IResourceLocalizer<TResource>
{
    private static readonly ResourceManager ResourceManager = new(typeof(TResource));

    public string GetValue(string key) => ResourceManager.GetString(key) ?? key;
}
