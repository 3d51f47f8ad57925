/*
 * Holds one chattels item row: status, kind, demol type and years, the buy date in two string
 * forms, prices, kala, transferable flag, barcode and a TahvilGirande string. It shares many
 * fields with ChattelsInfoModel, but it has no int key, branch, GstID or sub-detail fields.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ChattelsReport
    {
        /// <summary>
        /// A byte here, while ChangeFactModel uses an int for the same name.
        /// </summary>
        public byte AssetsStatusCode { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public Guid GChattelsKindID { get; set; }
        public string ChattelsKindName { get; set; }
        public byte DemolTypeCode { get; set; }
        public string DemolTypeName { get; set; }
        public byte DemolTypeYear { get; set; }
        /// <summary>
        /// BuyDate and ChattelsBuyDate are separate strings, and nothing here keeps them equal.
        /// </summary>
        public string BuyDate { get; set; }
        public string ChattelsBuyDate { get; set; }
        /// <summary>
        /// The decimal prices default to 0, so an unset MaxPrice reads as 0 rather than as missing.
        /// </summary>
        public decimal BuyPrice { get; set; }
        public string FixDemolYear { get; set; }
        public decimal FixDemolPrice { get; set; }
        public decimal MaxPrice { get; set; }
        public byte Bime { get; set; }
        public string Description { get; set; }
        public Guid GCreatTypeID { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public byte TransferableCode { get; set; }
        public string TransferableName { get; set; }
        public string GarantyDate { get; set; }
        public string BarCode { get; set; }
        public Guid GDivisionID { get; set; }
        public decimal PayPrice { get; set; }
        public Guid GcbID { get; set; }
        public string ChattelsNo { get; set; }
        public string TahvilGirande { get; set; }
    }
}
