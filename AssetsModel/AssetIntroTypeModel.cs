/*
 * Pairs an int AssetIntroTypeCode with its name and holds no logic.
 */
namespace DORSANEX.AssetsModel
{
    public class AssetIntroTypeModel
    {
        public int AssetIntroTypeCode { get; set; }
        public string AssetIntroTypeName { get; set; }
    }
}
