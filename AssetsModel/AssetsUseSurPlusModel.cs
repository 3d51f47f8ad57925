/*
 * Holds a use-surplus header with a cb id, a branch and three sub-detail slots (base, 5 and 6).
 * Each is a Guid id with code and name strings.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsUseSurPlusModel
    {
        public int AssetsUseSurPlusID { get; set; }
        public Guid GAssetsUseSurPlusID { get; set; }
        public string AssetsUseSurPlusNo { get; set; }
        public string AssetsUseSurPlusLetterNo { get; set; }
        /// <summary>
        /// Unlike the other header models, both dates here are strings, so this class does no date
        /// parsing or checking, and their format depends on whoever fills them.
        /// </summary>
        public string DateRegister { get; set; }
        public string DateLetter { get; set; }
        public Guid GcbID { get; set; }
        public string cbName { get; set; }
        /// <summary>
        /// The branch and every sub-detail slot follow the same Guid, code and name pattern, and an
        /// unset Guid stays Guid.Empty.
        /// </summary>
        public Guid GBranchId { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public Guid GSubDetailId { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
