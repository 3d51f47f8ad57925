/*
 * Carries one receipt header as settable properties. It holds int and Guid ids, the number, text
 * date and time, the customer and inventory, descriptions, the TahvilDahande and TahvilGirande
 * text, and the financial year. It also holds audit fields with creator, updater and approver
 * names, a final status code, account and Tafzil keys, other cost, discount and tax, the receive
 * kind, currency details, advance payment links and the linked Sanad.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ReceiptAssetsModel
    {
        public int ReceiptAssetsID { get; set; }
        public Guid GReceiptAssetsID { get; set; }
        public Guid GPardakhtID { get; set; }
        public string ReceiptAssetsNo { get; set; }
        public string ReceiptAssetsDate { get; set; }
        public string ReceiptAssetsTime { get; set; }
        public Guid GCustID { get; set; }
        public Guid GInvID { get; set; }
        public string ReceiptAssetsDesc { get; set; }
        public string TahvilDahande { get; set; }
        public string TahvilGirande { get; set; }
        /// <summary>
        /// RegDate and the other date fields here are strings, so their format is whatever was
        /// written into them, and nothing checks it.
        /// </summary>
        public string RegDate { get; set; }
        public int FinancialYear { get; set; }
        public Guid GCreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Guid GLastUpdatedBy { get; set; }
        public string LastUpdateByName { get; set; }
        public string LastUpdatedDate { get; set; }
        public Guid GOkBy { get; set; }
        public string OkDate { get; set; }
        public string OkByName { get; set; }
        public byte FinalStatusCode { get; set; }
        public string AtfNo { get; set; }
        public Guid GMoinId { get; set; }
        public Guid GTafzil5Id { get; set; }
        public Guid GTafzil6Id { get; set; }
        public Guid GAccId { get; set; }
        public Guid GInvTafzilId { get; set; }
        public Guid GInvTafzilId5 { get; set; }
        public Guid GInvTafzilId6 { get; set; }
        public decimal OtherCost { get; set; }
        /// <summary>
        /// Discount and DiscountPercent are stored side by side, and this class does not derive one
        /// from the other.
        /// </summary>
        public decimal Discount { get; set; }
        public decimal DiscountPercent { get; set; }
        public int ReciveKindCode { get; set; }
        public Guid GBillStockID { get; set; }
        public string CreateByName { get; set; }
        public string MoinCode { get; set; }
        public string MoinName { get; set; }
        public string InvName { get; set; }
        public string CustNo { get; set; }
        public string CustName { get; set; }
        public string InvCode { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        public string Tafzil5Code { get; set; }
        public string Tafzil5Name { get; set; }
        public string Tafzil6Code { get; set; }
        public string Tafzil6Name { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public string CurrencyTypeEName { get; set; }
        public string CurrencyTypeName { get; set; }
        public decimal CurrencyRate { get; set; }
        public bool IsLegal { get; set; }
        public int MashmolKindCode { get; set; }
        /// <summary>
        /// PishPardakhtPrice has its own account Guid and three Tafzil Guids, kept separate from
        /// GAccId and the GInvTafzilId fields above.
        /// </summary>
        public decimal PishPardakhtPrice { get; set; }
        public Guid GPishPardakhtAccId { get; set; }
        public Guid GPishPardakhtTafzilId { get; set; }
        public Guid GPishPardakhtTafzilId5 { get; set; }
        public Guid GPishPardakhtTafzilId6 { get; set; }
        public bool ForCreate { get; set; }
        public string ReciveKindName { get; set; }
        /// <summary>
        /// The five numbered description fields are independent strings beside ReceiptAssetsDesc.
        /// </summary>
        public string ReceiptAssetsDesc1 { get; set; }
        public string ReceiptAssetsDesc2 { get; set; }
        public string ReceiptAssetsDesc3 { get; set; }
        public string ReceiptAssetsDesc4 { get; set; }
        public string ReceiptAssetsDesc5 { get; set; }
        public decimal Tax { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
