/*
 * Strongly typed access to the localized labels of the worksite permissions. Each property looks
 * up its string by key through one ResourceManager, created on first use, and passes the culture
 * held in Culture; when that is null, the lookup falls back to the current UI culture.
 * WorksitePermissions reads these properties through lambdas when it builds its permission labels.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Permissions;



/// <summary>
///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
class AuthorizationResources {
    
    /// <summary>
    /// Cached manager, created by the ResourceManager getter on first access.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Null by default, which makes every lookup use the thread's current UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal AuthorizationResources() {
    }
    
    /// <summary>
    ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            // Creation is not locked: two threads may each create a manager, and the later
            // assignment replaces the earlier, both built from the same base name and assembly.
            if (object.ReferenceEquals(resourceMan, null)) {
                // The base name must match the embedded resource's qualified name, or lookups
                // throw MissingManifestResourceException.
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lordetro.Aquadvanced.Worksites.Application.Permissions.AuthorizationResources", typeof(AuthorizationResources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    /// <summary>
    ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
    ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        // The field is static, so a new value changes the culture of every later lookup through
        // this class, on all threads.
        set {
            resourceCulture = value;
        }
    }

    /// <summary>
    /// Each key must match an entry in the resource file; a key with no entry makes GetString
    /// return null.
    /// </summary>
    internal static string ChangeStatus {
        get {
            return ResourceManager.GetString("ChangeStatus", resourceCulture);
        }
    }
    
    internal static string ConfigurationEditionDeletion {
        get {
            return ResourceManager.GetString("ConfigurationEditionDeletion", resourceCulture);
        }
    }

    internal static string DisplayTemplatesLibrary {
        get {
            return ResourceManager.GetString("DisplayTemplatesLibrary", resourceCulture);
        }
    }
    
    internal static string Export {
        get {
            return ResourceManager.GetString("Export", resourceCulture);
        }
    }
    
    internal static string WorksiteDeletion {
        get {
            return ResourceManager.GetString("WorksiteDeletion", resourceCulture);
        }
    }
    
    internal static string WorksiteEdition {
        get {
            return ResourceManager.GetString("WorksiteEdition", resourceCulture);
        }
    }
}
