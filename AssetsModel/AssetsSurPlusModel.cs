/*
 * Holds a surplus header: int and Guid keys, surplus and letter numbers, DateTime register and
 * letter dates, and two Guid ids each paired with a name string.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsSurPlusModel
    {
        public int AssetsSurPlusID { get; set; }
        public Guid GAssetsSurPlusID { get; set; }
        public string AssetsSurPlusNo { get; set; }
        public string AssetsSurPlusLetterNo { get; set; }
        public DateTime DateRegister { get; set; }
        public DateTime DateLetter { get; set; }
        public Guid GcbID { get; set; }
        public Guid GstID { get; set; }
        public string stName { get; set; }
        public string cbName { get; set; }
    }
}
