/*
 * Display row for one repair cost in a case, with the sub detail name shown in place of its Guid
 * and IsCapitalExpenditure as a plain flag.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseCostModel
    {
        public Guid GMaintenanceRepairCostID { get; set; }
        public int AttemptNo { get; set; }
        public string CostDate { get; set; }
        public byte CostTypeCode { get; set; }
        public decimal Amount { get; set; }
        public string InvoiceNo { get; set; }
        public string SubDetailName { get; set; }
        public bool IsCapitalExpenditure { get; set; }
        public string Description { get; set; }
    }
}
