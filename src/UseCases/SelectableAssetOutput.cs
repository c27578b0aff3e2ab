/*
 * Flat asset row and its mapping from Asset. Missing ids become Guid.Empty or 0, and a missing
 * type icon becomes null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class SelectableAssetOutput
{
    public Guid Id { get; set; }
    public string Label { get; set; }
    public int AssetTypeId { get; set; }
    public string AssetTypeIcon { get; set; }
}

internal static class SelectableAssetOutputMapping
{
    public static IEnumerable<SelectableAssetOutput> ToOutput(this IEnumerable<Asset> assets)
    {
        return assets.Select(asset => new SelectableAssetOutput
        {
            Id = asset.Id ?? default(Guid),
            Label = $"{asset.Parent?.Label} - {asset.Label}",
            AssetTypeId = asset.AssetType?.Id ?? default(int),
            AssetTypeIcon = asset.AssetType?.CssClassIcon ?? default
        });
    }
}
