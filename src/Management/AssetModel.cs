/*
 * Flat asset record that AssetsBuilder turns into a linked Asset, using ParentId to attach it to
 * its parent.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class AssetModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Guid? ParentId { get; set; }
    public string AssetTypeCode { get; set; }
    public bool? IsSelectable { get; set; } = false;
}
