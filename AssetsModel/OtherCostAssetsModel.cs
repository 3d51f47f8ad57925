/*
 * Holds one other-cost line tied to a receipt by GRecieptAssetsId. It carries long and Guid ids,
 * Moin and Tafzil keys with codes and names, a description and price, a cost type, a byte payment
 * type code, currency details and the company Guid.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class OtherCostAssetsModel
    {
        public long Id { get; set; }
        public Guid GId { get; set; }
        public Guid GRecieptAssetsId { get; set; }
        public Guid GMoinId { get; set; }
        public Guid GTafzilId { get; set; }
        public Guid GTafzil5Id { get; set; }
        public Guid GTafzil6Id { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public string MoinCode { get; set; }
        public string MoinName { get; set; }
        public string TafzilCode { get; set; }
        public string Tafzil5Code { get; set; }
        public string Tafzil6Code { get; set; }
        public string TafzilName { get; set; }
        public Guid GOtherCostStockTypeID { get; set; }
        public byte PardakhtTypeCode { get; set; }
        public Guid GCurrencyTypeID { get; set; }
        public string CurrencyTypeName { get; set; }
        /// <summary>
        /// CurrencyPrice and CurrencyRate are stored separately. Nothing here derives Price from
        /// them.
        /// </summary>
        public decimal CurrencyPrice { get; set; }
        public decimal CurrencyRate { get; set; }
        public string OtherCostStockTypeName { get; set; }
        public Guid GCompanyID { get; set; }
    }
}
