/*
 * One row of the repair case list, joining the order's number, date, year and priority with one
 * order item's subject, item, serial, source and current chattels, failure and repair titles,
 * status, costs and warranty, plus an attempt count, the last workshop name and the last activity
 * time. MaintenanceRepairCaseModel inherits it to add the detail lists.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseListModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        public int FinancialYear { get; set; }
        public byte PriorityCode { get; set; }
        public byte MaintenanceSubjectTypeCode { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string SerialNo { get; set; }
        public Guid GSourceChattelsID { get; set; }
        public string SourceChattelsNo { get; set; }
        public string SourceChattelsName { get; set; }
        public string SourcePlaqueNo { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public string FailureTypeTitle { get; set; }
        public string RepairTypeTitle { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public decimal EstimatedCost { get; set; }
        public decimal ActualCost { get; set; }
        public string WarrantyUntil { get; set; }
        public int AttemptCount { get; set; }
        public string LastWorkshopName { get; set; }
        /// <summary>
        /// A DateTime, unlike the string dates around it, so it holds DateTime.MinValue when not
        /// set.
        /// </summary>
        public DateTime LastActivityDateTime { get; set; }
        public string RequestDescription { get; set; }
    }
}
