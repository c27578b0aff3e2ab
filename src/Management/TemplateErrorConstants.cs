namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    /// <summary>
    /// Constants for template errors
    /// </summary>
    public static class TemplateErrorConstants
    {
        /// <summary>
        /// Asset not found error constant.
        /// </summary>
        public const string AssetNotFound = "ASSET_NOT_FOUND";

        /// <summary>
        /// Configuration conflict error constant.
        /// </summary>
        public const string ConfigurationConflict = "CONFIGURATION_CONFLICT";
    }
}
