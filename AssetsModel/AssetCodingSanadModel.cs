/*
 * Groups an asset account kind, an intro type, an account and three tafzil slots (4, 5 and 6) into
 * one record. Each slot is a Kind int plus a Guid id, a code and a name.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class AssetCodingSanadModel
    {
        public Guid AssetCodingSanadId { get; set; }
        public int AssetAccKindCode { get; set; }
        public string AssetAccKindName { get; set; }
        public int AssetIntroTypeCode { get; set; }
        public string AssetIntroTypeName { get; set; }
        public Guid GKindId { get; set; }
        public Guid GAccId { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        /// <summary>
        /// The Kind ints come first and are separate from the slot ids below, so a maintainer must
        /// set both for each slot.
        /// </summary>
        public int Tafzil4Kind { get; set; }
        public int Tafzil5Kind { get; set; }
        public int Tafzil6Kind { get; set; }
        /// <summary>
        /// An unset Guid slot stays Guid.Empty, the type's default, because nothing in this class
        /// assigns it.
        /// </summary>
        public Guid TafzilID4 { get; set; }
        public string TafzilID4Code { get; set; }
        public string TafzilID4Name { get; set; }
        public Guid TafzilID5 { get; set; }
        public string TafzilID5Code { get; set; }
        public string TafzilID5Name { get; set; }
        public Guid TafzilID6 { get; set; }
        public string TafzilID6Code { get; set; }
        public string TafzilID6Name { get; set; }
        public string KindName { get; set; }
    }
}
