/*
 * One cost entry on a repair order item and attempt, with date, type code, amount, invoice number,
 * sub detail Guid, a capital expenditure flag and audit fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCostModel
    {
        public int MaintenanceRepairCostID { get; set; }
        public Guid GMaintenanceRepairCostID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public string CostDate { get; set; }
        public byte CostTypeCode { get; set; }
        /// <summary>
        /// A decimal with no sign or range check here, so zero and negative values pass through
        /// unchanged.
        /// </summary>
        public decimal Amount { get; set; }
        public string InvoiceNo { get; set; }
        public Guid GSubDetailID { get; set; }
        public bool IsCapitalExpenditure { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
