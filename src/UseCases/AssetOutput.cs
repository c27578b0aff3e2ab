namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;

/// <summary>
/// Represents the output of an asset.
/// </summary>
public class AssetOutput
{
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the label.
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// Gets or sets the asset type id.
    /// </summary>
    public int AssetTypeId { get; set; }
}
