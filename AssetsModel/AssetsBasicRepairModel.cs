/*
 * Holds one basic repair record: int and Guid keys, repair and letter numbers, two DateTime dates,
 * linked Guid ids with their names, a description and a decimal Cost.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsBasicRepairModel
    {
        public int AssetsBasicRepairID { get; set; }
        public Guid GAssetsBasicRepairID { get; set; }
        public string AssetsBasicRepairNo { get; set; }
        public string AssetsBasicRepairLetterNo { get; set; }
        /// <summary>
        /// A DateTime field that is not set holds DateTime.MinValue, and nothing here checks for
        /// it.
        /// </summary>
        public DateTime DateRegister { get; set; }
        public DateTime DateLetter { get; set; }
        public Guid GcbID { get; set; }
        public Guid GstID { get; set; }
        public Guid GChattelsID { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }
        public string stName { get; set; }
        public string cbName { get; set; }
        public string ChattelsName { get; set; }
    }
}
