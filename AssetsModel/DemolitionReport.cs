/*
 * Holds one chattels item's demol row: the item's identity, kind name, demol type and years, the
 * buy, fixed demol, max, pay and demol prices, and kala and barcode data.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class DemolitionReport
    {
        public int ChattelsID { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public string ChattelsKindName { get; set; }
        public byte DemolTypeCode { get; set; }
        public string DemolTypeName { get; set; }
        /// <summary>
        /// DemolTypeCode and DemolTypeYear are bytes, limited to 0 through 255.
        /// </summary>
        public byte DemolTypeYear { get; set; }
        public decimal BuyPrice { get; set; }
        public string FixDemolYear { get; set; }
        public decimal FixDemolPrice { get; set; }
        public decimal MaxPrice { get; set; }
        public byte Bime { get; set; }
        public string Description { get; set; }
        public string KalaName { get; set; }
        public byte TransferableCode { get; set; }
        public string TransferableName { get; set; }
        public string GarantyDate { get; set; }
        public string BarCode { get; set; }
        public decimal PayPrice { get; set; }
        /// <summary>
        /// DemolPrice sits beside BuyPrice and FixDemolPrice, but nothing here computes it from
        /// them, so it holds whatever the caller assigns.
        /// </summary>
        public decimal DemolPrice { get; set; }
        public string BuyDate { get; set; }
    }
}
