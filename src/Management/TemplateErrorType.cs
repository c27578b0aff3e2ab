namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    /// <summary>
    /// Identifies the type of errors preventing a template to be set on a worksite
    /// </summary>
    public enum TemplateErrorType
    {
        /// <summary>
        /// Asset not found
        /// </summary>
        AssetNotfound,

        /// <summary>
        /// Conflict between config
        /// </summary>
        ConfigurationConflict
    }
}
