/*
 * Defines one workshop as settable properties: code, name and byte type, a linked sub-detail Guid
 * with its code and name, contact person and phone, default repair and warranty days, a
 * description, an active flag and audit fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceWorkshopModel
    {
        public int MaintenanceWorkshopID { get; set; }
        public Guid GMaintenanceWorkshopID { get; set; }
        public Guid GCompanyID { get; set; }
        public string WorkshopCode { get; set; }
        public string WorkshopName { get; set; }
        public byte WorkshopTypeCode { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public string ContactPerson { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// The default day counts are plain ints with no range check, so 0 or negative values pass
        /// through unchanged.
        /// </summary>
        public int DefaultRepairDays { get; set; }
        public int DefaultWarrantyDays { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
