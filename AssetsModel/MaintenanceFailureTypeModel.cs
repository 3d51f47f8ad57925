/*
 * Lookup row for a failure type per company with a code, a title, DisplayOrder and IsActive plus
 * audit fields; DisplayOrder and IsActive are stored but not applied here.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceFailureTypeModel
    {
        public int MaintenanceFailureTypeID { get; set; }
        public Guid GMaintenanceFailureTypeID { get; set; }
        public Guid GCompanyID { get; set; }
        /// <summary>
        /// The code is a string, so no numeric range applies.
        /// </summary>
        public string FailureTypeCode { get; set; }
        public string FailureTypeTitle { get; set; }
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
