/*
 * One repair attempt on an order item, numbered by AttemptNo, with workshop, status, location
 * code, send, expected and actual return dates, request and result text, warranty, costs and audit
 * fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairAttemptModel
    {
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceWorkshopID { get; set; }
        public int AttemptNo { get; set; }
        public int StatusCode { get; set; }
        public byte RepairLocationTypeCode { get; set; }
        public string SendDate { get; set; }
        public string ExpectedReturnDate { get; set; }
        public string ReturnDate { get; set; }
        public string RepairRequest { get; set; }
        public string RepairDescription { get; set; }
        public string WorkshopResult { get; set; }
        /// <summary>
        /// WarrantyDays and WarrantyUntil are stored side by side; no code here computes one from
        /// the other, so they can disagree.
        /// </summary>
        public int WarrantyDays { get; set; }
        public string WarrantyUntil { get; set; }
        /// <summary>
        /// Both costs are decimals defaulting to 0.
        /// </summary>
        public decimal EstimatedCost { get; set; }
        public decimal ActualCost { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        public int MaintenanceRepairAttemptID { get; set; }
    }
}
