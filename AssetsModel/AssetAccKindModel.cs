/*
 * Pairs an int AssetAccKindCode with its name and holds no logic.
 */
namespace DORSANEX.AssetsModel
{
    public class AssetAccKindModel
    {
        public int AssetAccKindCode { get; set; }
        public string AssetAccKindName { get; set; }
    }
}
