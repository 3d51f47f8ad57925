/*
 * Holds one link between a GChattelsID and a GMachineID within a company, with an active flag,
 * audit fields and looked-up names for display; it has no logic, so nothing checks that either
 * Guid is set.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceAssetMachineLinkModel
    {
        public int MaintenanceAssetMachineLinkID { get; set; }
        public Guid GMaintenanceAssetMachineLinkID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GChattelsID { get; set; }
        public Guid GMachineID { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        /// <summary>
        /// Dates are plain strings with no format enforced here, and an unset Guid such as
        /// GCreatedBy reads as Guid.Empty.
        /// </summary>
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public string KalaName { get; set; }
        public string MachineCode { get; set; }
        public string MachineName { get; set; }
    }
}
