/*
 * Result of adding a worksite configuration: the stored ids and values, plus a flag telling
 * whether conflicts forced the worksite inactive.
 */
using System;
using System.Collections.Generic;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class AddWorksiteConfigurationOutput
{
    public Guid Id { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Guid AssetId { get; set; }
    public string Label { get; set; }
    public decimal? Value { get; set; }
    public int? UnitId { get; set; }
    public int ConstraintId { get; set; }
    public IEnumerable<CustomFieldOutput> CustomFields { get; set; }
    public bool ForceWorksiteToInactive { get; set; }
}
