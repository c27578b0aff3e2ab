/*
 * Creates a worksite from an input on behalf of a user name, defaulting to data container 1, and
 * returns a WorksiteOutput.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;
using static Lordetro.Aquadvanced.Worksites.Application.UseCases.StatusValidationContext;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface ICreateWorksite
{
    Task<WorksiteOutput> Execute(
        CreateWorksiteInput createWorksiteInput,
        string userName,
        int dataContainerId = 1);
}
