/*
 * Full repair case view: it inherits every list-row field and adds requester, creator, failure and
 * decision data, two totals, and one list per kind of child row (attempts, inspections, costs,
 * used parts, stock links, asset operations, installations, status history and attachments).
 */
using System;
using System.Collections.Generic;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseModel : MaintenanceRepairCaseListModel
    {
        public Guid GRequestedBy { get; set; }
        public string RequestedByName { get; set; }
        public string RequestDate { get; set; }
        public string OrderDescription { get; set; }
        public string FailureDescription { get; set; }
        public string FailureDate { get; set; }
        public decimal FailureAssetCounter { get; set; }
        public int DecisionCode { get; set; }
        public string FinalDescription { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        /// <summary>
        /// Both totals are plain fields; nothing here sums Costs or UsedParts into them, so they
        /// hold whatever was assigned.
        /// </summary>
        public decimal RepairCostTotal { get; set; }
        public decimal UsedPartTotal { get; set; }
        /// <summary>
        /// Each list property is null until assigned, since the class creates none of them.
        /// </summary>
        public List<MaintenanceRepairCaseAttemptModel> Attempts { get; set; }
        public List<MaintenanceRepairCaseInspectionModel> Inspections { get; set; }
        public List<MaintenanceRepairCaseCostModel> Costs { get; set; }
        public List<MaintenanceRepairCaseUsedPartModel> UsedParts { get; set; }
        public List<MaintenanceRepairCaseStockModel> StockLinks { get; set; }
        public List<MaintenanceRepairCaseAssetOperationModel> AssetOperations { get; set; }
        public List<MaintenanceRepairCaseInstallationModel> Installations { get; set; }
        public List<MaintenanceRepairCaseStatusHistoryModel> StatusHistory { get; set; }
        public List<MaintenanceRepairCaseAttachmentModel> Attachments { get; set; }
    }
}
