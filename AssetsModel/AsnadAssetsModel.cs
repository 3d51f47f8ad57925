/*
 * Carries one sanad row as plain settable properties, with every value held as a string, including
 * the debit, credit and remain amounts.
 */
namespace DORSANEX.AssetsModel
{
    public class AsnadAssetsModel
    {
        public string SanadNo { get; set; }
        public string MontCode { get; set; }
        public string MonthName { get; set; }
        public string SanadDate { get; set; }
        public string SanadDesc { get; set; }
        /// <summary>
        /// The amounts are strings, so the caller has to parse them before any sum or comparison.
        /// </summary>
        public string SumDebit { get; set; }
        public string SumCredit { get; set; }
        public string Remain { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedDate { get; set; }
        public string OkByName { get; set; }
        public string OkDate { get; set; }
    }
}
