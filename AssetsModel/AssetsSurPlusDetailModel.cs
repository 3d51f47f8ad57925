/*
 * Holds one chattels line of a surplus record. Its GAssetsSurPlusID has the same name as
 * AssetsSurPlusModel's key, and it carries the item's Guid, names, numbers and plaque.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsSurPlusDetailModel
    {
        public int AssetsSurPlusDetailID { get; set; }
        public Guid GAssetsSurPlusDetailID { get; set; }
        public Guid GAssetsSurPlusID { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsKindName { get; set; }
        public string ChattelsName { get; set; }
        public string ChattelsNo { get; set; }
        public string KalaName { get; set; }
        public string PlaqueNo { get; set; }
    }
}
