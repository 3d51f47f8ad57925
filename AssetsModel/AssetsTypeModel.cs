/*
 * Holds one asset type and three moin account links, for assets, depreciation cost and full
 * depreciation. Each link is a Guid id with a code string and a name string.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsTypeModel
    {
        public int AssetsTypeID { get; set; }
        public Guid GAssetsTypeID { get; set; }
        public string AssetsTypeName { get; set; }
        /// <summary>
        /// Each link repeats the Guid, code and name pattern, and nothing here checks that the code
        /// and name match the Guid.
        /// </summary>
        public Guid GAssetsMoinID { get; set; }
        public string AssetsMoinCode { get; set; }
        public string AssetsMoinName { get; set; }
        public Guid GDepreciationCostMoinID { get; set; }
        public string DepreciationCostMoinCode { get; set; }
        public string DepreciationCostMoinName { get; set; }
        public Guid GDepreciationFullMoinID { get; set; }
        public string DepreciationFullMoinCode { get; set; }
        public string DepreciationFullMoinName { get; set; }
    }
}
