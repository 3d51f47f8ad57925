/*
 * Holds one chattels line of a revaluation. Its GAssetsRevaluationID has the same name as
 * AssetsRevaluationModel's key, and it carries the item's names, numbers and plaque.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsRevaluationDetailModel
    {
        public int AssetsRevaluationDetailID { get; set; }
        public Guid GAssetsRevaluationDetailID { get; set; }
        public Guid GAssetsRevaluationID { get; set; }
        public Guid GChattelsID { get; set; }
        public decimal BuyPrice { get; set; }
        public string ChattelsKindName { get; set; }
        public string ChattelsName { get; set; }
        public string ChattelsNo { get; set; }
        public string KalaName { get; set; }
        public string PlaqueNo { get; set; }
        /// <summary>
        /// A second decimal next to BuyPrice; nothing in this class derives one from the other.
        /// </summary>
        public decimal BuyPriceBase { get; set; }
    }
}
