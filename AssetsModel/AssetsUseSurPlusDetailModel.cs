/*
 * Holds one chattels line of a use-surplus record. Its GAssetsUseSurPlusID has the same name as
 * AssetsUseSurPlusModel's key.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetsUseSurPlusDetailModel
    {
        public int AssetsUseSurPlusDetailID { get; set; }
        public Guid GAssetsUseSurPlusDetailID { get; set; }
        public Guid GAssetsUseSurPlusID { get; set; }
        public Guid GChattelsID { get; set; }
        public string ChattelsKindName { get; set; }
        public string ChattelsName { get; set; }
        public string ChattelsNo { get; set; }
        public string KalaName { get; set; }
        public string PlaqueNo { get; set; }
        /// <summary>
        /// Of the chattels line models, only this one carries this extra text field.
        /// </summary>
        public string ChDescription { get; set; }
    }
}
