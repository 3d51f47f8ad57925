/*
 * Holds one serial lookup row: Guid keys, the serial number, dates kept as text, and a decimal
 * StockBalance, all as settable properties.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceUsedPartSerialLookupModel
    {
        public Guid GKalaSerialID { get; set; }
        public Guid GKalaID { get; set; }
        public string SerialNo { get; set; }
        public string SerialDate { get; set; }
        public string WarrantyDate { get; set; }
        public decimal StockBalance { get; set; }
    }
}
