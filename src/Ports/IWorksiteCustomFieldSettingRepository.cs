/*
 * Port that reads all custom field settings and writes a whole collection of them back.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;

public interface IWorksiteCustomFieldSettingRepository
{
    Task<IEnumerable<CustomFieldSetting>> Get();

    Task Update(IEnumerable<CustomFieldSetting> worksiteCustomFieldsSettings);
}
