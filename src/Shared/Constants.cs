namespace Lordetro.Aquadvanced.Worksites.Shared;

public static class Constants
{
    /// <summary>
    /// The root under which assets without a known parent are hung.
    /// </summary>
    public const string DefaultAssetLabel = "Patrimony";
    public static readonly Guid DefaultAssetId = new("00000000-0000-0000-0000-000000000001");
}
