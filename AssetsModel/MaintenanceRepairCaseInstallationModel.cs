/*
 * Display row for one part installation in a case, with chattels, item and serial text, install
 * and remove dates and counters, and the stock document numbers instead of their Guids.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseInstallationModel
    {
        public Guid GMaintenanceAssetPartInstallationID { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public string SerialNo { get; set; }
        public string InstallDate { get; set; }
        public decimal InstallAssetCounter { get; set; }
        public string RemoveDate { get; set; }
        public decimal RemoveAssetCounter { get; set; }
        /// <summary>
        /// IsCurrent is a field of its own; the class does not derive it from RemoveDate.
        /// </summary>
        public bool IsCurrent { get; set; }
        public string InstallOrderStockNo { get; set; }
        public string RemoveReceiptStockNo { get; set; }
        public string Description { get; set; }
    }
}
