/*
 * Defines one status entry as settable properties: a byte status type, an int code and a title, a
 * display order, final and active flags, and audit fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceStatusModel
    {
        public int MaintenanceStatusID { get; set; }
        public Guid GMaintenanceStatusID { get; set; }
        public Guid GCompanyID { get; set; }
        /// <summary>
        /// The same byte StatusTypeCode and int status code pair also appears on the status history
        /// and transition models.
        /// </summary>
        public byte StatusTypeCode { get; set; }
        public int StatusCode { get; set; }
        public string StatusTitle { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsFinal { get; set; }
        public bool IsActive { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
