/*
 * One part used on a repair order item and attempt: item, serial, quantity, unit price, a byte
 * source type code and the stock order it came from. It also carries display fields such as item
 * number and name, attempt number, workshop name, stock order number and inventory code and name,
 * placed before the audit fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairUsedPartModel
    {
        public int MaintenanceRepairUsedPartID { get; set; }
        public Guid GMaintenanceRepairUsedPartID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// The class stores no line total; for a quantity of 2.5 at a unit price of 40, the total
        /// of 100 is computed nowhere in it.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public byte SourceTypeCode { get; set; }
        public Guid GOrderStockID { get; set; }
        public Guid GOrderStockItemID { get; set; }
        public string Description { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public bool SerialForce { get; set; }
        public int AttemptNo { get; set; }
        public string WorkshopName { get; set; }
        public string OrderStockNo { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
