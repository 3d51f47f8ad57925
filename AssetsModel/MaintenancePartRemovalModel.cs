/*
 * Flat view for removing a part under a repair order item: order and item keys, the item and
 * serial, the source chattels, the failure type with its date and counter reading, status, the
 * inventory receiving the removed part, the receive kind and the receipt stock document. Unlike
 * the installation view it has no attempt Guid.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenancePartRemovalModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public bool SerialForce { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        public Guid GSourceChattelsID { get; set; }
        public string SourceChattelsNo { get; set; }
        public string SourceChattelsName { get; set; }
        public string SourcePlaqueNo { get; set; }
        public Guid GMaintenanceFailureTypeID { get; set; }
        public string FailureTypeTitle { get; set; }
        public string FailureDescription { get; set; }
        public string FailureDate { get; set; }
        /// <summary>
        /// A decimal defaulting to zero, the same type as the install and remove counters on
        /// installation records.
        /// </summary>
        public decimal FailureAssetCounter { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public Guid GRemovedPartInvID { get; set; }
        public string RemovedPartInvCode { get; set; }
        public string RemovedPartInvName { get; set; }
        public int RemovedPartReciveKindCode { get; set; }
        public string RemovedPartReciveKindName { get; set; }
        public string RemovalDate { get; set; }
        public string Description { get; set; }
        public string ReceiptStockNo { get; set; }
        /// <summary>
        /// Receipt Guids read as Guid.Empty until a receipt is set.
        /// </summary>
        public Guid GReceiptStockID { get; set; }
        public Guid GReceiptStockItemID { get; set; }
    }
}
