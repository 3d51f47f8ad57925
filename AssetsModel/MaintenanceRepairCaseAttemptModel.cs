/*
 * Display row for one attempt in a repair case, like the attempt record but with a status title
 * and workshop name instead of the workshop Guid, and without audit fields or the order item key.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseAttemptModel
    {
        public Guid GMaintenanceRepairAttemptID { get; set; }
        public int AttemptNo { get; set; }
        public int StatusCode { get; set; }
        public string StatusTitle { get; set; }
        public byte RepairLocationTypeCode { get; set; }
        public string WorkshopName { get; set; }
        public string SendDate { get; set; }
        public string ExpectedReturnDate { get; set; }
        public string ReturnDate { get; set; }
        public string RepairRequest { get; set; }
        public string RepairDescription { get; set; }
        public string WorkshopResult { get; set; }
        /// <summary>
        /// Warranty days and date are kept separately, as in the attempt record.
        /// </summary>
        public int WarrantyDays { get; set; }
        public string WarrantyUntil { get; set; }
        public decimal EstimatedCost { get; set; }
        public decimal ActualCost { get; set; }
    }
}
