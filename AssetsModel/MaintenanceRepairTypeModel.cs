/*
 * Lookup row for a repair type per company, like the failure type row but with a byte
 * RepairCategoryCode; DisplayOrder and IsActive are stored and not applied here.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairTypeModel
    {
        public int MaintenanceRepairTypeID { get; set; }
        public Guid GMaintenanceRepairTypeID { get; set; }
        public Guid GCompanyID { get; set; }
        public string RepairTypeCode { get; set; }
        public string RepairTypeTitle { get; set; }
        /// <summary>
        /// A byte, so only 0 to 255 fit.
        /// </summary>
        public byte RepairCategoryCode { get; set; }
        public string Description { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsActive { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
