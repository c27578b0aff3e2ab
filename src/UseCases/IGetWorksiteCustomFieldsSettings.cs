/*
 * Returns worksite custom field settings, sharing its output type with the configuration variant.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksiteCustomFieldsSettings
{
    Task<IEnumerable<GetCustomFieldsSettingsOutput>> Execute();
}
