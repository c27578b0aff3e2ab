/*
 * Reason as exchanged with callers; its int Id is the key for duplicate filtering.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class ReasonModel : IReferentialData<int>
{
    public int Id { get; set; }
    public string? Label { get; set; }
}
