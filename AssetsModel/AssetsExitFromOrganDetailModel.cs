/*
 * Holds one chattels line of an exit-from-organ record. Its GAssetsExitFromOrganID has the same
 * name and type as AssetsExitFromOrganModel's key, and it carries the item's names, numbers and
 * plaque.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsExitFromOrganDetailModel
    {
        public int AssetsExitFromOrganDetailID { get; set; }
        public Guid GAssetsExitFromOrganDetailID { get; set; }
        public Guid GAssetsExitFromOrganID { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsName { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsKindName { get; set; }
        public string PlaqueNo { get; set; }
        public string KalaName { get; set; }
        /// <summary>
        /// Both prices are decimal and default to 0, and nothing here relates AssetsExitPrice to
        /// BuyPrice.
        /// </summary>
        public decimal AssetsExitPrice { get; set; }
        public decimal BuyPrice { get; set; }
        public Guid GReceiptAssetsID { get; set; }
        public Guid GChattelsKindID { get; set; }
    }
}
