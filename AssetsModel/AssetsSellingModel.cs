/*
 * Holds a selling header: int and Guid keys, selling and letter numbers, DateTime register and
 * letter dates, and two Guid ids each paired with a name string.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsSellingModel
    {
        public int AssetsSellingID { get; set; }
        public Guid GAssetsSellingID { get; set; }
        public string AssetsSellingNo { get; set; }
        public string AssetsSellingLetterNo { get; set; }
        public DateTime DateRegister { get; set; }
        public DateTime DateLetter { get; set; }
        public Guid GcbID { get; set; }
        public Guid GstID { get; set; }
        public string stName { get; set; }
        public string cbName { get; set; }
    }
}
