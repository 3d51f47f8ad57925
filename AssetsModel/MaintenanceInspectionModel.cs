/*
 * One inspection of a repair order item or attempt, with type, date, numeric result, inspector,
 * counter reading and audit fields; it holds no repair order Guid, only item and attempt.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceInspectionModel
    {
        public int MaintenanceInspectionID { get; set; }
        public Guid GMaintenanceInspectionID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public byte InspectionTypeCode { get; set; }
        public string InspectionDate { get; set; }
        public int InspectionResultCode { get; set; }
        public Guid GInspectorUserID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A decimal, so fractional counter readings are kept.
        /// </summary>
        public decimal AssetCounter { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
