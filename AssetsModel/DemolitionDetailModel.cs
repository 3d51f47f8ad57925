/*
 * Holds one demol amount for a chattels item from a DateTime FromDate, together with GcbID and two
 * sub-detail Guids; it has no logic.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class DemolitionDetailModel
    {
        public decimal DemolPrice { get; set; }
        public Guid GChattelsId { get; set; }
        public DateTime FromDate { get; set; }
        public Guid GcbID { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
    }
}
