/*
 * Record linking a chattels Guid to one asset operation, tied to a repair order, its item and an
 * attempt; no code here keeps these references consistent with each other.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceAssetOperationLinkModel
    {
        public int MaintenanceAssetOperationLinkID { get; set; }
        public Guid GMaintenanceAssetOperationLinkID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public Guid GChattelsID { get; set; }
        /// <summary>
        /// A byte, so only 0 to 255 fit; nothing in the class ties this code to GAssetOperationID.
        /// </summary>
        public byte AssetOperationTypeCode { get; set; }
        public Guid GAssetOperationID { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
