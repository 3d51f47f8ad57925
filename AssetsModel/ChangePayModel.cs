/*
 * Holds one change-pay entry for a chattels item: a byte type code, a date and a decimal price, a
 * fixed demol year and price, and the approval number, date and person.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ChangePayModel
    {
        public int ChangePayID { get; set; }
        public Guid GChangePayID { get; set; }
        public string ChangePayName { get; set; }
        public Guid GChattelsID { get; set; }
        public byte ChangePayTypeCode { get; set; }
        /// <summary>
        /// The dates and FixDemolYear are strings, so this class does no date or year check.
        /// </summary>
        public string ChangePayDate { get; set; }
        public decimal ChangePayPrice { get; set; }
        public string FixDemolYear { get; set; }
        public decimal FixDemolPrice { get; set; }
        public string OkNo { get; set; }
        public string OkDate { get; set; }
        public Guid GOkPers { get; set; }
        public string OkPersName { get; set; }
        public string Description { get; set; }
    }
}
