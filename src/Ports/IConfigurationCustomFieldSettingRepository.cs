namespace Lordetro.Aquadvanced.Worksites.Application.Ports
{
    using Lordetro.Aquadvanced.Worksites.Domain;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Custom-field settings for configurations. Settings are returned even when their value is
    /// empty.
    /// </summary>
    public interface IConfigurationCustomFieldSettingRepository
    {
        /// <summary>
        /// Récupère tous les paramétrages de customFields... comparé à un Get, même si la valeur est vide... on "pourrait" forcer à tout récupérer
        /// Comme cela est lié à la base de données actuelle (2), pour l'instant, je met le tout en dur
        /// </summary>
        /// <returns>Les paramétrages des custom field des métrés</returns>
        Task<IEnumerable<CustomFieldSetting>> Get();

        /// <summary>
        /// Met à jour une liste de paramétrage de customField sur métré (update et insert)
        /// </summary>
        /// <param name="configurationsCustomFields">Les paramétrages des custom fields des métrés</param>
        /// <returns>Rien</returns>
        Task Update(IEnumerable<CustomFieldSetting> configurationsCustomFields);
    }
}
