/*
 * Flat view for a final inspection of one repair attempt, gathering order, item and attempt keys
 * with item and serial data, source and current chattels, failure and repair titles, costs,
 * workshop details, inventories for the removed and repaired part, and an approved transfer. It
 * has no int or Guid key of its own, so a row is only the sum of the ids it references.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceFinalInspectionModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public int AttemptNo { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        /// <summary>
        /// PriorityCode and MaintenanceSubjectTypeCode are bytes, limited to 0 to 255, while
        /// CurrentStatusCode below is an int.
        /// </summary>
        public byte PriorityCode { get; set; }
        public byte MaintenanceSubjectTypeCode { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// A source chattels Guid and a current GChattelsID are both carried and nothing requires
        /// them to match; only the current one comes with number, name and plaque here.
        /// </summary>
        public Guid GSourceChattelsID { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public string FailureTypeTitle { get; set; }
        public string FailureDescription { get; set; }
        public string RepairTypeTitle { get; set; }
        /// <summary>
        /// Both costs are decimals defaulting to zero, so a missing cost reads as 0.
        /// </summary>
        public decimal EstimatedCost { get; set; }
        public decimal ActualCost { get; set; }
        public string WarrantyUntil { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public Guid GMaintenanceWorkshopID { get; set; }
        public string WorkshopCode { get; set; }
        public string WorkshopName { get; set; }
        public byte WorkshopTypeCode { get; set; }
        public string SendDate { get; set; }
        public string ReturnDate { get; set; }
        public string RepairDescription { get; set; }
        public string WorkshopResult { get; set; }
        /// <summary>
        /// Removed and repaired part inventories each have a Guid with code and name; an unset
        /// inventory reads as Guid.Empty with null text.
        /// </summary>
        public Guid GRemovedPartInvID { get; set; }
        public string RemovedPartInvCode { get; set; }
        public string RemovedPartInvName { get; set; }
        public Guid GRepairedPartInvID { get; set; }
        public string RepairedPartInvCode { get; set; }
        public string RepairedPartInvName { get; set; }
        public Guid GApprovedTransferItemID { get; set; }
        public Guid GApprovedTransferID { get; set; }
        public string TransferNo { get; set; }
        public string InspectionDate { get; set; }
    }
}
