/*
 * Records one status change as settable properties: the repair order, item and attempt Guids, the
 * old and new status codes with an operation code, the time and user, a description, and audit
 * fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceStatusHistoryModel
    {
        public long MaintenanceStatusHistoryID { get; set; }
        public Guid GMaintenanceStatusHistoryID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public byte StatusTypeCode { get; set; }
        public int OldStatusCode { get; set; }
        public int NewStatusCode { get; set; }
        public int OperationCode { get; set; }
        /// <summary>
        /// OperationDateTime is a real DateTime, while the audit dates below are kept as text.
        /// </summary>
        public DateTime OperationDateTime { get; set; }
        public Guid GUserID { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
