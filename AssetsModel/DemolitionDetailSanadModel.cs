/*
 * Holds one demol amount with GcbID and VcpSubDetailID, and kind, division and branch Guids each
 * paired with a sub-detail Guid. It also holds the Cost and EA account setups as Guids and kind
 * ints only, without the code and name strings that ChattelsKindModel carries.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class DemolitionDetailSanadModel
    {
        public decimal DemolPrice { get; set; }
        public Guid GcbID { get; set; }
        public Guid VcpSubDetailID { get; set; }
        public Guid GChattelsKindID { get; set; }
        public Guid GChattelsKindSubDetailId { get; set; }
        public Guid GDivisionID { get; set; }
        public Guid GDivisionSubDetailId { get; set; }
        public Guid GBranchId { get; set; }
        public Guid GBranchSubDetailId { get; set; }
        /// <summary>
        /// These Cost and EA fields match the type of ChattelsKindModel's fields of the same names.
        /// </summary>
        public int CostTafzil4Kind { get; set; }
        public int CostTafzil5Kind { get; set; }
        public int CostTafzil6Kind { get; set; }
        public Guid CostGAccID { get; set; }
        public Guid CostTafzilID4 { get; set; }
        public Guid CostTafzilID5 { get; set; }
        public Guid CostTafzilID6 { get; set; }
        public int EATafzil4Kind { get; set; }
        public int EATafzil5Kind { get; set; }
        public int EATafzil6Kind { get; set; }
        public Guid EAGAccID { get; set; }
        public Guid EATafzilID4 { get; set; }
        public Guid EATafzilID5 { get; set; }
        public Guid EATafzilID6 { get; set; }
        /// <summary>
        /// Sub-detail slots 5 and 6 appear here as bare Guids, with no code or name.
        /// </summary>
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
    }
}
