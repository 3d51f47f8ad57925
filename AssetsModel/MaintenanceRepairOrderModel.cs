/*
 * Header of a repair order: number, date, financial year, status, priority, request data and audit
 * fields, followed by text fields for the requester name, a subject summary, a failure type title
 * and a status title.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairOrderModel
    {
        public int MaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GCompanyID { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        public int FinancialYear { get; set; }
        /// <summary>
        /// StatusCode is an int while PriorityCode is a byte, so priority values above 255 cannot
        /// be stored.
        /// </summary>
        public int StatusCode { get; set; }
        public byte PriorityCode { get; set; }
        public string RequestDescription { get; set; }
        public Guid GRequestedBy { get; set; }
        public string RequestDate { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        public string RequestedByName { get; set; }
        public string SubjectSummary { get; set; }
        public string FailureTypeTitle { get; set; }
        public string CurrentStatusTitle { get; set; }
    }
}
