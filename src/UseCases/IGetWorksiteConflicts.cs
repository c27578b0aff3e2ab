/*
 * Returns the conflicts of one worksite as a single output object, in container 1 by default.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;


namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksiteConflicts
{
    Task<WorksiteConflictsOutput> Execute(Guid worksiteId, int dataContainerId = 1);
}
