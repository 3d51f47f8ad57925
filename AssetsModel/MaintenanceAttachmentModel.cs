/*
 * Describes one file attached to a repair order, order item or attempt, keeping the file name and
 * path as strings with audit fields; the class reads no file and checks no path.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceAttachmentModel
    {
        /// <summary>
        /// A long key, unlike the int keys on most other models here.
        /// </summary>
        public long MaintenanceAttachmentID { get; set; }
        public Guid GMaintenanceAttachmentID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public int AttachmentTypeCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
