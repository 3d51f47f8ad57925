/*
 * Holds one chattels line of an esghat record. Its GAssetsEsghatID has the same name and type as
 * the key in AssetsEsghatModel.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsEsghatDetailModel
    {
        public int AssetsEsghatDetailID { get; set; }
        public Guid GAssetsEsghatDetailID { get; set; }
        public Guid GAssetsEsghatID { get; set; }
        /// <summary>
        /// Beside the item's own Guid it keeps kind, cb, branch and division Guids, plus name,
        /// number and plaque strings.
        /// </summary>
        public Guid GChattelsID { get; set; }
        public Guid GChattelsKindID { get; set; }
        public Guid GcbID { get; set; }
        public Guid GBranchID { get; set; }
        public Guid GDivisionID { get; set; }
        public string ChattelsKindName { get; set; }
        public string ChattelsName { get; set; }
        public string ChattelsNo { get; set; }
        public string PlaqueNo { get; set; }
        public string KalaName { get; set; }
    }
}
