/*
 * Carries one used-part row of a repair attempt as settable properties. It holds the order, item
 * and attempt keys with the attempt number, order details, the workshop and status, and the
 * consume order kind with a part count and total. It also holds the part's source inventory, Kala,
 * serial, quantity, unit price and stock order.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceUsedPartOperationModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public int AttemptNo { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        public byte PriorityCode { get; set; }
        public byte MaintenanceSubjectTypeCode { get; set; }
        public string SubjectTitle { get; set; }
        public string WorkshopName { get; set; }
        public byte WorkshopTypeCode { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public int RepairConsumeOrderKindCode { get; set; }
        public string RepairConsumeOrderKindName { get; set; }
        /// <summary>
        /// UsedPartCount and UsedPartTotal are stored values. Nothing here sums Quantity times
        /// UnitPrice into them.
        /// </summary>
        public int UsedPartCount { get; set; }
        public decimal UsedPartTotal { get; set; }
        public Guid GSourceInvID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// SerialForce is a plain flag. This class does not require GKalaSerialID or SerialNo when
        /// it is true.
        /// </summary>
        public bool SerialForce { get; set; }
        public decimal Quantity { get; set; }
        public string Description { get; set; }
        public string OrderStockNo { get; set; }
        public string UsageDate { get; set; }
        public decimal UnitPrice { get; set; }
        public Guid GOrderStockID { get; set; }
        public Guid GOrderStockItemID { get; set; }
    }
}
