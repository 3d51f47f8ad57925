/*
 * Holds one display row: a decimal DemolPrice, the GcbID Guid with CenterBaseName, and the year
 * and month kept as text.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ViewDemolitionModel
    {
        public decimal DemolPrice { get; set; }
        public Guid GcbID { get; set; }
        public string CenterBaseName { get; set; }
        public string DemolYear { get; set; }
        public string DemolMonth { get; set; }
    }
}
