/*
 * Holds one per-Kala row: its Guid, name and number, the summed amount, other cost and price, and
 * the Vahed1 text.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class OtherCostAssetsKalaTafkikEntity
    {
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public decimal SumAmount { get; set; }
        public decimal SumOtherCost { get; set; }
        public decimal SumPrice { get; set; }
        public string Vahed1 { get; set; }
    }
}
