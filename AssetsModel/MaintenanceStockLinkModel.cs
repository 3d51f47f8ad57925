/*
 * Ties a repair order, item and attempt to stock documents as settable properties: receipt, order
 * and transfer Guids with their item Guids, a byte operation type code, a description and audit
 * fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceStockLinkModel
    {
        public int MaintenanceStockLinkID { get; set; }
        public Guid GMaintenanceStockLinkID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public byte StockOperationTypeCode { get; set; }
        /// <summary>
        /// Guid is a value type and cannot be null, so any document Guid that a link does not set
        /// stays Guid.Empty.
        /// </summary>
        public Guid GReceiptStockID { get; set; }
        public Guid GReceiptStockItemID { get; set; }
        public Guid GOrderStockID { get; set; }
        public Guid GOrderStockItemID { get; set; }
        public Guid GTransferID { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
