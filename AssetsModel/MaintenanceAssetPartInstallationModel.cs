/*
 * Holds one install record for an item and serial on a chattels entry, pairing install fields
 * (date, counter, stock order Guids) with remove fields (date, counter, receipt Guids); IsCurrent
 * is stored on its own and is not derived from RemoveDate.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceAssetPartInstallationModel
    {
        public int MaintenanceAssetPartInstallationID { get; set; }
        public Guid GMaintenanceAssetPartInstallationID { get; set; }
        public Guid GCompanyID { get; set; }
        public Guid GChattelsID { get; set; }
        public Guid GKalaID { get; set; }
        public Guid GKalaSerialID { get; set; }
        public string SerialNo { get; set; }
        public string InstallDate { get; set; }
        public decimal InstallAssetCounter { get; set; }
        /// <summary>
        /// Remove fields stay null, zero or Guid.Empty until set, so a zero RemoveAssetCounter
        /// cannot be told apart from an unset one.
        /// </summary>
        public string RemoveDate { get; set; }
        public decimal RemoveAssetCounter { get; set; }
        public Guid GInstallOrderStockID { get; set; }
        public Guid GInstallOrderStockItemID { get; set; }
        public Guid GRemoveReceiptStockID { get; set; }
        public Guid GRemoveReceiptStockItemID { get; set; }
        public Guid GMaintenanceRepairOrderItemID { get; set; }
        public bool IsCurrent { get; set; }
        public string Description { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
    }
}
