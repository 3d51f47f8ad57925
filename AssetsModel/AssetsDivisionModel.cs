/*
 * Holds one asset division with int and Guid keys and its name. It also holds its chattels kind's
 * Guid and name, and a sub-detail's Guid, code and name.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsDivisionModel
    {
        public int AssetsDivisionID { get; set; }
        public Guid GAssetsDivisionID { get; set; }
        public Guid GChattelsKindID { get; set; }
        public string ChattelsKindName { get; set; }
        public Guid GSubDetailId { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public string AssetsDivisionName { get; set; }
    }
}
