/*
 * Holds a revaluation header: int and Guid keys, revaluation and letter numbers, DateTime register
 * and letter dates, and two Guid ids each paired with a name string.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsRevaluationModel
    {
        public int AssetsRevaluationID { get; set; }
        public Guid GAssetsRevaluationID { get; set; }
        public string AssetsRevaluationNo { get; set; }
        public string AssetsRevaluationLetterNo { get; set; }
        public DateTime DateRegister { get; set; }
        public DateTime DateLetter { get; set; }
        public Guid GcbID { get; set; }
        public Guid GstID { get; set; }
        public string stName { get; set; }
        public string cbName { get; set; }
    }
}
