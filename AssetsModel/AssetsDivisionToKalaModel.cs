/*
 * Holds one link between an asset division and a kala through their Guids, and carries the kala's
 * code, name and vahed alongside.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsDivisionToKalaModel
    {
        public int AssetsDivisionToKalaID { get; set; }
        public Guid GAssetsDivisionToKalaID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GAssetsDivisionID { get; set; }
        public string KalaCode { get; set; }
        public string KalaName { get; set; }
        public string vahed { get; set; }
    }
}
