/*
 * Updates an existing worksite by Guid from an input on behalf of a user name, in container 1 by
 * default, and, unlike creation, returns no value.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using static Lordetro.Aquadvanced.Worksites.Application.UseCases.StatusValidationContext;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IUpdateWorksite
{
    Task Execute(
            Guid worksiteId,
            UpdateWorksiteInput updateWorksiteInput,
            string userName,
            int dataContainerId = 1);
}
