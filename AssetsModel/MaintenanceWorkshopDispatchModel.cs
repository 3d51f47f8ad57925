/*
 * Carries one repair-order item as seen when it is sent to a workshop. It holds order details and
 * priority, the Kala and serial with SerialForce, the Chattels and plaque, the failure and repair
 * types, a decision code with an estimated cost, and the current status. It also holds the
 * removed-part and workshop inventories and the transfer references. All members are settable
 * properties with no logic.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceWorkshopDispatchModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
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
        public Guid GSourceChattelsID { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public Guid GMaintenanceFailureTypeID { get; set; }
        public string FailureTypeTitle { get; set; }
        public string FailureDescription { get; set; }
        public Guid GMaintenanceRepairTypeID { get; set; }
        public string RepairTypeTitle { get; set; }
        public int DecisionCode { get; set; }
        /// <summary>
        /// EstimatedCost is a decimal that defaults to 0, so a zero cost and one never assigned
        /// look the same.
        /// </summary>
        public decimal EstimatedCost { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public Guid GRemovedPartInvID { get; set; }
        public string RemovedPartInvCode { get; set; }
        public string RemovedPartInvName { get; set; }
        public Guid GWorkshopInvID { get; set; }
        public string WorkshopInvCode { get; set; }
        public string WorkshopInvName { get; set; }
        /// <summary>
        /// Until they are assigned, the transfer Guids stay Guid.Empty and TransferNo and SendDate
        /// stay null, so these defaults are the only sign that no transfer was recorded.
        /// </summary>
        public string TransferNo { get; set; }
        public string SendDate { get; set; }
        public string WorkshopName { get; set; }
        public Guid GTransferID { get; set; }
        public Guid GTransferItemID { get; set; }
    }
}
