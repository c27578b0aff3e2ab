/*
 * Maps worksite history records to output objects. Every value is copied as is except the field
 * name, which is replaced by the localizer's value for it.
 */
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared.Resources;
using Lordetro.Aquadvanced.Worksites.Shared.Services;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class GetWorksiteHistoriesOutputMapping
{
    public static IEnumerable<GetWorksiteHistoriesOutput> ToOutput(this IEnumerable<WorksiteHistory> worksiteHistories, IResourceLocalizer<WorksiteResource> localizer)
    {
        // Deferred Select: the localizer is called once per record each time the result is
        // enumerated.
        return worksiteHistories.Select(w => new GetWorksiteHistoriesOutput()
        {
            Id = w.Id,
            FieldName = localizer.GetValue(w.FieldName),
            User = w.User,
            OldValue = w.OldValue,
            NewValue = w.NewValue,
            ModificationDate = w.ModificationDate
        });
    }
}
