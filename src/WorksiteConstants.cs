namespace Lordetro.Aquadvanced.Worksites.Application
{
    /// <summary>
    /// The template container uses a negative id, so it cannot collide with the positive default id
    /// 1. That default matches the default arguments elsewhere.
    /// </summary>
    internal static class WorksiteConstants
    {
        /// <summary>
        /// Id de la base template
        /// </summary>
        public const int TemplateDataContainerId = -1;

        /// <summary>
        /// Id de base des métrés
        /// </summary>
        public const int DefaultDataContainerId = 1;
    }
}
