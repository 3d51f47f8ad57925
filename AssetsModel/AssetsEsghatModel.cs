/*
 * Holds an esghat header: numbers, DateTime register and letter dates, Guid ids with their names,
 * and a linked sanad's Guid and number.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsEsghatModel
    {
        public Guid GAssetsEsghatID { get; set; }
        public string AssetsEsghatNo { get; set; }
        public string AssetsEsghatLetterNo { get; set; }
        public DateTime DateRegister { get; set; }
        public DateTime DateLetter { get; set; }
        public Guid GcbID { get; set; }
        public Guid GstID { get; set; }
        public string stName { get; set; }
        public string cbName { get; set; }
        public Guid GSanadID { get; set; }
        public string SanadNo { get; set; }
        /// <summary>
        /// A string kept next to the DateTime DateLetter; nothing here keeps the two in step.
        /// </summary>
        public string ShamsiDateLetter { get; set; }
    }
}
