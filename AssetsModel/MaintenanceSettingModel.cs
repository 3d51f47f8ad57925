/*
 * Holds maintenance settings for the company in GCompanyID as settable properties: inventory Guids
 * for the workshop, scrap, removed parts and repaired parts, several order-kind codes, a
 * repair-order prefix, four yes/no rules and audit fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceSettingModel
    {
        public Guid GRepairedPartInvID { get; set; }
        public Guid GRemovedPartInvID { get; set; }
        public int MaintenanceSettingID { get; set; }
        public Guid GMaintenanceSettingID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GWorkshopInvID { get; set; }
        public Guid GScrapInvID { get; set; }
        /// <summary>
        /// The four kind codes are nullable, so null marks a code that was never set. The Guids
        /// cannot be null and fall back to Guid.Empty.
        /// </summary>
        public int? RemovedPartReciveKindCode { get; set; }
        public int? InstallOrderKindCode { get; set; }
        public int? RepairConsumeOrderKindCode { get; set; }
        public int? ScrapOrderKindCode { get; set; }
        public string RepairOrderPrefix { get; set; }
        public bool RequireFinalInspection { get; set; }
        public bool AllowDirectWorkshopSend { get; set; }
        public bool AllowInstallWithoutInspection { get; set; }
        public bool AllowScrapWithoutInspection { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
