/*
 * Display row for one inspection in a case, showing the inspector's name instead of a user Guid;
 * the result code is an int and the type code a byte.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseInspectionModel
    {
        public Guid GMaintenanceInspectionID { get; set; }
        public int AttemptNo { get; set; }
        public byte InspectionTypeCode { get; set; }
        public string InspectionDate { get; set; }
        public int InspectionResultCode { get; set; }
        public string InspectorName { get; set; }
        public decimal AssetCounter { get; set; }
        public string Description { get; set; }
    }
}
