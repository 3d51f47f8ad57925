/*
 * Holds a transfer header with a source side and a target side. Each id comes as a plain form and
 * a To form, such as GcbID and GTocbID, and each has a name string. The header also holds a byte
 * status code and two sub-detail slots.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsTransferModel
    {
        public int AssetsTransferID { get; set; }
        public Guid GAssetsTransferID { get; set; }
        public string AssetsTransferNo { get; set; }
        public string AssetsTransferLetterNo { get; set; }
        /// <summary>
        /// This model names the field Date, where the other header models use DateRegister.
        /// </summary>
        public DateTime Date { get; set; }
        public DateTime DateLetter { get; set; }
        public Guid GcbID { get; set; }
        public Guid GTocbID { get; set; }
        public string cbName { get; set; }
        public string TocbName { get; set; }
        public byte TransferStatusCode { get; set; }
        public Guid GstID { get; set; }
        public string stName { get; set; }
        public Guid GTostID { get; set; }
        public string TostName { get; set; }
        /// <summary>
        /// Sub-detail slots 5 and 6 each hold a Guid with code and name strings.
        /// </summary>
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailCode5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailCode6 { get; set; }
        public string SubDetailName6 { get; set; }
    }
}
