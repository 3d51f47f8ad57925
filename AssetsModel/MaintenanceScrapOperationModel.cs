/*
 * Flat view for scrapping an item under a repair order item: order, item and attempt keys, the
 * item with serial and quantity, the chattels with its assets status code, GcbID and GstID with
 * CenterName and StructureName, failure and repair titles, cost and status, the source inventory,
 * the scrap order kind, an authorization number, the scrap date and the resulting stock order.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceScrapOperationModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        public byte PriorityCode { get; set; }
        public byte MaintenanceSubjectTypeCode { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public bool SerialForce { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// Quantity is a decimal, and SerialForce is stored without any check that a serial is
        /// given.
        /// </summary>
        public decimal Quantity { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public int AssetsStatusCode { get; set; }
        public Guid GcbID { get; set; }
        public Guid GstID { get; set; }
        public string CenterName { get; set; }
        public string StructureName { get; set; }
        public string FailureTypeTitle { get; set; }
        public string RepairTypeTitle { get; set; }
        public string FailureDescription { get; set; }
        public decimal ActualCost { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public Guid GSourceInvID { get; set; }
        public string SourceInvCode { get; set; }
        public string SourceInvName { get; set; }
        public int ScrapOrderKindCode { get; set; }
        public string ScrapOrderKindName { get; set; }
        public string Description { get; set; }
        public string OrderStockNo { get; set; }
        public string AuthorizationNo { get; set; }
        public string ScrapDate { get; set; }
        /// <summary>
        /// Stock order Guids read as Guid.Empty until set.
        /// </summary>
        public Guid GOrderStockID { get; set; }
        public Guid GOrderStockItemID { get; set; }
    }
}
