/*
 * Drops items that share an Id, keeping the first one and logging a warning for each repeated Id.
 */
using Microsoft.Extensions.Logging;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public static class ReferentialDataExtension
{
    /// <summary>
    /// GroupBy keeps keys in order of first appearance and items in input order. So Ids 1, 2, 1
    /// give the first item 1, then item 2, with one warning for Id 1. Items with a null Id form one
    /// group as well.
    /// </summary>
    public static IEnumerable<TData> FilterDuplicates<TData, TKey>(this IEnumerable<TData> data, ILogger logger)
        where TData : IReferentialData<TKey>
    {

        // Being an iterator, this null check and the warnings run only when the result is
        // enumerated.
        if (data is null)
        {
            yield break;
        }

        foreach (var group in data.GroupBy(d => d.Id))
        {
            if (group.Count() > 1)
            {
                logger.LogWarning("Several {DataType} with id {Key} found; First one taken", typeof(TData).Name, group.Key);
            }
            yield return group.First();
        }
    }
}
