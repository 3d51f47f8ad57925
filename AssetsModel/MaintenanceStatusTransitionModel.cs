/*
 * Describes one move between two status codes as settable properties: the status type, the from
 * and to codes, an operation code, an active flag and audit fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceStatusTransitionModel
    {
        public int MaintenanceStatusTransitionID { get; set; }
        public Guid GMaintenanceStatusTransitionID { get; set; }
        public Guid GCompanyID { get; set; }
        public byte StatusTypeCode { get; set; }
        /// <summary>
        /// These are the same int codes as StatusCode on the status model, and nothing here checks
        /// that they exist.
        /// </summary>
        public int FromStatusCode { get; set; }
        public int ToStatusCode { get; set; }
        public int OperationCode { get; set; }
        public bool IsActive { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
