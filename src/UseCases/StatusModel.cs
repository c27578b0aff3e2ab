/*
 * Defines StatusModel, the exchange shape of a status, and extension methods that map between
 * Status domain objects and models in both directions. Mapping to models is lazy, and mapping back
 * runs through a LINQ Select, which is lazy too.
 */
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class StatusModel : IReferentialData<int>
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public SystemStatus SystemStatusId { get; set; }
    }
    internal static class StatusModelMapping
    {
        public static StatusModel ToModel(this Status status)
        {
            return new StatusModel
            {
                Id = status.Id.GetValueOrDefault(),
                Label = status.Label,
                SystemStatusId = status.SystemStatusId
            };
        }

        public static IEnumerable<StatusModel> ToModels(this IEnumerable<Status> listStatus)
        {
            foreach (var status in listStatus)
            {
                // Yielded one at a time, so the source sequence is read only as the result is
                // enumerated.
                yield return status.ToModel();
            }
        }

        public static IEnumerable<Status> ToDomain(this IEnumerable<StatusModel> inputs)
        {
            // Id is assigned after construction from the model, so a model Id of 0 gives a domain
            // status with Id 0.
            return inputs.Select(i => new Status(i.Label, i.SystemStatusId)
            {
                Id = i.Id
            });
        }
    }
}
