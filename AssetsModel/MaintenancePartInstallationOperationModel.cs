/*
 * Flat view for installing a part from a repair order item: order, item and attempt keys, the item
 * and serial, the source chattels with number and plaque, failure and repair titles, cost,
 * warranty and status, the source inventory, the install order kind and the resulting stock order.
 * Only the target chattels' name is carried, with no target Guid.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenancePartInstallationOperationModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        public byte PriorityCode { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        /// <summary>
        /// SerialForce sits beside GKalaSerialID and SerialNo, but nothing in the class requires a
        /// serial when it is true.
        /// </summary>
        public bool SerialForce { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        public Guid GSourceChattelsID { get; set; }
        public string SourceChattelsNo { get; set; }
        public string SourceChattelsName { get; set; }
        public string SourcePlaqueNo { get; set; }
        public string FailureTypeTitle { get; set; }
        public string RepairTypeTitle { get; set; }
        public string FailureDescription { get; set; }
        public decimal ActualCost { get; set; }
        public string WarrantyUntil { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public byte LastStockOperationTypeCode { get; set; }
        public Guid GSourceInvID { get; set; }
        public string SourceInvCode { get; set; }
        public string SourceInvName { get; set; }
        public int InstallOrderKindCode { get; set; }
        public string InstallOrderKindName { get; set; }
        public string Description { get; set; }
        public string TargetChattelsName { get; set; }
        public string OrderStockNo { get; set; }
        public string InstallDate { get; set; }
        /// <summary>
        /// GOrderStockID and GOrderStockItemID stay Guid.Empty until a stock order is set on the
        /// row.
        /// </summary>
        public Guid GOrderStockID { get; set; }
        public Guid GOrderStockItemID { get; set; }
    }
}
