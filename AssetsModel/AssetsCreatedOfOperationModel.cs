/*
 * Holds one order stock item row: the order number and date as strings, the item Guid, a decimal
 * quantity with its vahed1 unit, and the kala's Guid, number and name.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsCreatedOfOperationModel
    {
        public string OrderStockNo { get; set; }
        public string OrderStockDate { get; set; }
        public Guid GOrderStockItemsId { get; set; }
        public decimal Quantityv1 { get; set; }
        public string vahed1 { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
    }
}
