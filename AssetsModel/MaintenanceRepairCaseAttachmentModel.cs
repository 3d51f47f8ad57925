/*
 * Display row for one attachment in a repair case, with file data and the creator's name in place
 * of a creator Guid.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseAttachmentModel
    {
        public Guid GMaintenanceAttachmentID { get; set; }
        public int AttemptNo { get; set; }
        public int AttachmentTypeCode { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Description { get; set; }
        public string CreatedDate { get; set; }
        public string CreatedByName { get; set; }
    }
}
