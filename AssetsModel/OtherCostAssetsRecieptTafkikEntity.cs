/*
 * Holds one Kala row of a receipt: the Kala and receipt keys, numbers and text date, and the
 * customer name. It also holds the amount, other cost, sum price, Vahed1 and unit price as stored
 * values with no computation between them.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class OtherCostAssetsRecieptTafkikEntity
    {
        public Guid GKalaId { get; set; }
        public string KalaName { get; set; }
        public string KalaNo { get; set; }
        public Guid GReceiptAssetsId { get; set; }
        public string ReceiptAssetsDate { get; set; }
        public string ReceiptAssetsNo { get; set; }
        public string CustomerName { get; set; }
        public decimal Amount { get; set; }
        public decimal OtherCost { get; set; }
        public decimal SumPrice { get; set; }
        public string Vahed1 { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
