/*
 * Display row for one status change, with old and new status titles, an operation code, the time
 * as a DateTime and the user's name.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseStatusHistoryModel
    {
        public long MaintenanceStatusHistoryID { get; set; }
        public int AttemptNo { get; set; }
        public string OldStatusTitle { get; set; }
        public string NewStatusTitle { get; set; }
        public int OperationCode { get; set; }
        public DateTime OperationDateTime { get; set; }
        public string UserName { get; set; }
        public string Description { get; set; }
    }
}
