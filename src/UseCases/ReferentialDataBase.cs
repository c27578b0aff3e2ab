/*
 * Drops data entries that share an Id, keeping the first of each and logging a warning tagged with
 * the subclass's Datatype.
 */
using Microsoft.Extensions.Logging;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public abstract class ReferentialDataBase(ILogger<ReferentialDataBase> logger)
{
    public abstract string Datatype { get; }

    public IEnumerable<IReferentialData<TKey>> FilterDuplicates<TKey>(IEnumerable<IReferentialData<TKey>> data)
    {
        // Null input gives an empty sequence; as an iterator, nothing runs or logs until
        // enumerated.
        if (data is null) yield break;

        foreach (var group in data
            .GroupBy(d => d.Id))
        {
            if (group.Count() > 1)
            {
                logger.LogWarning("Several {DataType} with id {Key} found; First one taken", Datatype, group.Key);
            }

            // For Ids 1,2,1 the output is 1,2, keeping the earlier 1.
            yield return group.First();
        }
    }
}
