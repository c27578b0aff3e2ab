/*
 * Lists the history entries of one worksite as output items, in container 1 by default.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;


namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IGetWorksiteHistories
{
    Task<IEnumerable<GetWorksiteHistoriesOutput>> Execute(
        Guid worksiteId,
        int dataContainerId = 1);
}
