/*
 * Carries one repair-order item as shown for technical inspection. It holds the order number, date
 * and priority, the Kala and serial, the source and current Chattels with their plaques, the
 * failure details, the current status, and the count and last result of earlier inspections. It
 * only holds values and makes no checks.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceTechnicalInspectionModel
    {
        public Guid GCompanyID { get; set; }
        public Guid GMaintenanceRepairOrderID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public string RepairOrderNo { get; set; }
        public string RepairOrderDate { get; set; }
        public byte PriorityCode { get; set; }
        public string RequestDescription { get; set; }
        public byte MaintenanceSubjectTypeCode { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        /// <summary>
        /// Source and current Chattels are kept as separate Guid, number, name and plaque sets, so
        /// the two can hold different values for the same item.
        /// </summary>
        public Guid GSourceChattelsID { get; set; }
        public Guid GChattelsID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string SourceChattelsNo { get; set; }
        public string SourceChattelsName { get; set; }
        public string SourcePlaqueNo { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public Guid GMaintenanceFailureTypeID { get; set; }
        public string FailureTypeTitle { get; set; }
        public string FailureDescription { get; set; }
        public string FailureDate { get; set; }
        /// <summary>
        /// FailureAssetCounter is a decimal, so it can hold a fractional reading.
        /// </summary>
        public decimal FailureAssetCounter { get; set; }
        public int CurrentStatusCode { get; set; }
        public string CurrentStatusTitle { get; set; }
        public int InspectionCount { get; set; }
        public string LastInspectionDate { get; set; }
        public int LastInspectionResultCode { get; set; }
    }
}
