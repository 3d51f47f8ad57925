/*
 * Per-item maintenance settings for a company: limits on repair count and cost, default warranty
 * days and whether a final inspection is needed, with the item's number and name for display.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceKalaSettingModel
    {
        public int MaintenanceKalaSettingID { get; set; }
        public Guid GMaintenanceKalaSettingID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GKalaID { get; set; }
        /// <summary>
        /// Limits are only stored; no code here compares a case against them, and zero is their
        /// unset value.
        /// </summary>
        public int MaxRepairCount { get; set; }
        public decimal MaxRepairCost { get; set; }
        public int DefaultWarrantyDays { get; set; }
        public bool NeedFinalInspection { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public bool SerialForce { get; set; }
    }
}
