/*
 * Display row for one stock document tied to a case, with its operation type code, number, date
 * and inventory title.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseStockModel
    {
        public Guid GMaintenanceStockLinkID { get; set; }
        public int AttemptNo { get; set; }
        public byte StockOperationTypeCode { get; set; }
        public string DocumentNo { get; set; }
        public string DocumentDate { get; set; }
        public string InventoryTitle { get; set; }
        public string Description { get; set; }
    }
}
