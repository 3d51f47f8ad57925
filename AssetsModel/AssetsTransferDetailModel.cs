/*
 * Holds one chattels line of a transfer. Its GAssetsTransferID has the same name as
 * AssetsTransferModel's key, and it carries the item's Guid, plaque, names and numbers.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsTransferDetailModel
    {
        public int AssetsTransferDetailID { get; set; }
        public Guid GAssetsTransferDetailID { get; set; }
        public Guid GAssetsTransferID { get; set; }
        public Guid GChattelsID { get; set; }
        public string PlaqueNo { get; set; }
        public string ChattelsName { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsKindName { get; set; }
        public string KalaName { get; set; }
    }
}
