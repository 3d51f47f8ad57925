/*
 * Carries one item line of a receipt as settable properties. It holds the unit, quantity, price,
 * VAT, discount and row-cost values, the Kala and inventory, the quality code and currency price,
 * a second unit, the account, branch, kind and division, and a demolition type and year. It also
 * holds sub-detail Guids, an award flag and several order and payment links. It has no logic, so
 * no amount here is computed from the others.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ReceiptAssetsItemModel
    {
        public string Vahed1 { get; set; }
        public decimal Quantityv1 { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// VATOption is a bare int code, and VATPrice is a separate stored amount.
        /// </summary>
        public int VATOption { get; set; }
        public decimal RowCostPercent { get; set; }
        public decimal RowCostPrice { get; set; }
        public string Descript { get; set; }
        public Guid GReceiptAssetsItemID { get; set; }
        public Guid GReceiptAssetsID { get; set; }
        public Guid GInvId { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaName { get; set; }
        public Guid GAttachFileId { get; set; }
        public string KalaNo { get; set; }
        public byte QualityCode { get; set; }
        public decimal CurrencyPrice { get; set; }
        public decimal OtherCost { get; set; }
        public string RadyabiNo { get; set; }
        public string SefareshNo { get; set; }
        public Guid GKalaSecUnitID { get; set; }
        public decimal SecUnitQuantity { get; set; }
        public string SecUnitName { get; set; }
        public decimal VATPrice { get; set; }
        /// <summary>
        /// DiscountPercent and DiscountPrice are both stored. Nothing keeps them consistent with
        /// each other or with UnitPrice and Quantityv1.
        /// </summary>
        public decimal DiscountPercent { get; set; }
        public decimal DiscountPrice { get; set; }
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        public Guid GBranchID { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public Guid GChattelsKindID { get; set; }
        public string ChattelsKindName { get; set; }
        public Guid GDivisionID { get; set; }
        public string DivisionName { get; set; }
        public byte DemolTypeCode { get; set; }
        public string DemolTypeName { get; set; }
        /// <summary>
        /// DemolTypeYear is a byte, so it can only hold 0 to 255.
        /// </summary>
        public byte DemolTypeYear { get; set; }
        public Guid GSubDetailID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public bool IsAward { get; set; }
        public Guid GFOPayKalaID { get; set; }
        public Guid GFOPayMahmolehID { get; set; }
        public Guid GKalaOrderID { get; set; }
        public Guid GMuPayKalaID { get; set; }
        public Guid GMuPayMahmooleID { get; set; }
        public Guid GMuOrderID { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
