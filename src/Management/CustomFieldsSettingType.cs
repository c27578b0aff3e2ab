namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    /// <summary>
    /// Idenfie le type des champs customs (dynamique)
    /// </summary>
    public enum CustomFieldsSettingType
    {
        /// <summary>
        /// Boolean
        /// </summary>
        Boolean = 0,

        /// <summary>
        /// Input
        /// </summary>
        Input = 1,

        /// <summary>
        /// TextArea
        /// </summary>
        TextArea = 2,

        /// <summary>
        /// Number
        /// </summary>
        Number = 3,

        /// <summary>
        /// List
        /// </summary>
        List = 4,

        /// <summary>
        /// Date
        /// </summary>
        Date = 5,

        /// <summary>
        /// DateHours
        /// </summary>
        DateHours = 6
    }
}
