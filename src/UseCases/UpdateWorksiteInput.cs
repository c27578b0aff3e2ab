/*
 * Edit request for a worksite; UpdateWorksite copies every field onto the stored worksite, so an
 * omitted operator or reason id clears that value.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class UpdateWorksiteInput
{
    public string Name { get; set; }
    public string Code { get; set; }
    public int? OperatorId { get; set; }
    public int? ReasonId { get; set; }
    public string CustomReason { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Always required, unlike the nullable operator and reason ids.
    /// </summary>
    public int StatusId { get; set; }
    public string Description { get; set; }
    public IEnumerable<CustomFieldInput> CustomFields { get; set; }
    public bool IsActive { get; set; }
}
