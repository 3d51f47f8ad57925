/*
 * Holds an exit-from-organ header with two parallel sets of accounting fields. The first set is an
 * account and tafzil slots (base, 5 and 6). The second set has the same shape, with every name
 * ending in CB. Each slot is a Guid id with code and name strings. The header also carries a sanad
 * Guid, a financial year and a ForSale flag.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsExitFromOrganModel
    {
        public int AssetsExitFromOrganID { get; set; }
        public Guid GAssetsExitFromOrganID { get; set; }
        public string AssetsExitFromOrganNo { get; set; }
        public string AssetsExitFromOrganLetterNo { get; set; }
        public DateTime DateRegister { get; set; }
        public DateTime DateLetter { get; set; }
        public Guid GcbID { get; set; }
        /// <summary>
        /// Because this is a byte, the status code can only hold 0 through 255.
        /// </summary>
        public byte ExitStatusCode { get; set; }
        public Guid GstID { get; set; }
        public string stName { get; set; }
        public Guid GExitOfOrganizationID { get; set; }
        public string ExitOfOrganization { get; set; }
        /// <summary>
        /// The first set holds the account, then tafzil base, 5 and 6; unlike the coding models,
        /// these names have no 4 suffix.
        /// </summary>
        public Guid GAccID { get; set; }
        public string AccName { get; set; }
        public string AccCode { get; set; }
        public Guid GTafzilId { get; set; }
        public string TafzilCode { get; set; }
        public string TafzilName { get; set; }
        public Guid GTafzil5Id { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilName5 { get; set; }
        public Guid GTafzil6Id { get; set; }
        public string TafzilCode6 { get; set; }
        public string TafzilName6 { get; set; }
        /// <summary>
        /// The CB set repeats the first set field by field, and nothing here copies one into the
        /// other or checks one against the other.
        /// </summary>
        public Guid GAccIDCB { get; set; }
        public string AccNameCB { get; set; }
        public string AccCodeCB { get; set; }
        public Guid GTafzilIdCB { get; set; }
        public string TafzilCodeCB { get; set; }
        public string TafzilNameCB { get; set; }
        public Guid GTafzil5IdCB { get; set; }
        public string TafzilCode5CB { get; set; }
        public string TafzilName5CB { get; set; }
        public Guid GTafzil6IdCB { get; set; }
        public string TafzilCode6CB { get; set; }
        public string TafzilName6CB { get; set; }
        public Guid GSanadID { get; set; }
        /// <summary>
        /// An int with no range check, defaulting to 0 when not set.
        /// </summary>
        public int FinancialYear { get; set; }
        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool ForSale { get; set; }
        public string cbName { get; set; }
    }
}
