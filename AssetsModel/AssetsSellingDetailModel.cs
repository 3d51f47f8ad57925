/*
 * Holds one chattels line of a selling record, tied to its header by GAssetsSellingID.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsSellingDetailModel
    {
        public int AssetsSellingDetailID { get; set; }
        public Guid GAssetsSellingDetailID { get; set; }
        public Guid GAssetsSellingID { get; set; }
        /// <summary>
        /// Unlike the other chattels line models, this one refers to the item by an int ChattelsID
        /// rather than a Guid.
        /// </summary>
        public int ChattelsID { get; set; }
        public string ChattelsName { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsKindName { get; set; }
        public string PlaqueNo { get; set; }
        public string KalaName { get; set; }
    }
}
