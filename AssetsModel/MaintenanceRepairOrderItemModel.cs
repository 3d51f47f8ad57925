/*
 * One item of a repair order: what is repaired (subject type, item, serial, quantity, source and
 * current chattels), failure and repair type, status, decision, costs, warranty and final text,
 * with audit fields. After the int key it also carries looked-up numbers, names and titles, which
 * no code here keeps in step with the Guids.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairOrderItemModel
    {
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GCompanyID { get; set; }
        public byte MaintenanceSubjectTypeCode { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// Source and current chattels are separate Guids; nothing here requires them to match or
        /// to be set.
        /// </summary>
        public Guid GSourceChattelsID { get; set; }
        public Guid GChattelsID { get; set; }
        /// <summary>
        /// A decimal, so fractional amounts fit; it defaults to 0.
        /// </summary>
        public decimal Quantity { get; set; }
        public Guid GMaintenanceFailureTypeID { get; set; }
        public Guid GMaintenanceRepairTypeID { get; set; }
        public string FailureDescription { get; set; }
        public string FailureDate { get; set; }
        public decimal FailureAssetCounter { get; set; }
        public int CurrentStatusCode { get; set; }
        public int DecisionCode { get; set; }
        public decimal EstimatedCost { get; set; }
        public decimal ActualCost { get; set; }
        public string WarrantyUntil { get; set; }
        public string FinalDescription { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        public int MaintenanceRepairOrderItemID { get; set; }
        public bool SerialForce { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string SourceChattelsNo { get; set; }
        public string SourceChattelsName { get; set; }
        public string SourcePlaqueNo { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public string FailureTypeTitle { get; set; }
        public string CurrentStatusTitle { get; set; }
    }
}
