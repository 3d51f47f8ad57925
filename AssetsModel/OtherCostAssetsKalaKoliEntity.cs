/*
 * Holds one summary row of other costs as settable properties: a description, the Moin code and
 * Guid, a decimal SumOtherCost, and code and Guid pairs for Tafzil, Tafzil5 and Tafzil6.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class OtherCostAssetsKalaKoliEntity
    {
        public string Description { get; set; }
        public string MoinCode { get; set; }
        public Guid GMoinId { get; set; }
        public decimal SumOtherCost { get; set; }
        public string Tafzil5Code { get; set; }
        public Guid GTafzil5Id { get; set; }
        public string Tafzil6Code { get; set; }
        public Guid GTafzil6Id { get; set; }
        public string TafzilCode { get; set; }
        public Guid GTafzilId { get; set; }
    }
}
