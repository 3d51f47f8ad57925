/*
 * Display row for one part used in a case, with quantity and unit price as decimals and the stock
 * order number in place of its Guid.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseUsedPartModel
    {
        public Guid GMaintenanceRepairUsedPartID { get; set; }
        public int AttemptNo { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string SerialNo { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public byte SourceTypeCode { get; set; }
        public string OrderStockNo { get; set; }
        public string Description { get; set; }
    }
}
