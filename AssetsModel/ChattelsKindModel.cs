/*
 * Holds one chattels kind with two parallel account setups, one prefixed Cost and one prefixed EA.
 * Each setup has three int tafzil kinds, an account Guid with its code and name, and three tafzil
 * slots (4, 5 and 6), each as a Guid, code and name.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ChattelsKindModel
    {
        public int ChattelsKindID { get; set; }
        public Guid GChattelsKindID { get; set; }
        public string ChattelsKindName { get; set; }
        public string ChattelsKindCode { get; set; }
        /// <summary>
        /// A sub-detail link for the kind itself, separate from both account setups.
        /// </summary>
        public Guid GSubDetailId { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
        /// <summary>
        /// The Cost setup starts with three kind ints, followed by its account and three tafzil
        /// slots.
        /// </summary>
        public int CostTafzil4Kind { get; set; }
        public int CostTafzil5Kind { get; set; }
        public int CostTafzil6Kind { get; set; }
        public Guid CostGAccID { get; set; }
        public string CostGAccCode { get; set; }
        public string CostGAccName { get; set; }
        public Guid CostTafzilID4 { get; set; }
        public string CostTafzilID4Code { get; set; }
        public string CostTafzilID4Name { get; set; }
        public Guid CostTafzilID5 { get; set; }
        public string CostTafzilID5Code { get; set; }
        public string CostTafzilID5Name { get; set; }
        public Guid CostTafzilID6 { get; set; }
        public string CostTafzilID6Code { get; set; }
        public string CostTafzilID6Name { get; set; }
        /// <summary>
        /// The EA setup repeats the Cost setup field by field, and nothing here copies one into the
        /// other or checks one against the other.
        /// </summary>
        public int EATafzil4Kind { get; set; }
        public int EATafzil5Kind { get; set; }
        public int EATafzil6Kind { get; set; }
        public Guid EAGAccID { get; set; }
        public string EAGAccCode { get; set; }
        public string EAGAccName { get; set; }
        public Guid EATafzilID4 { get; set; }
        public string EATafzilID4Code { get; set; }
        public string EATafzilID4Name { get; set; }
        public Guid EATafzilID5 { get; set; }
        public string EATafzilID5Code { get; set; }
        public string EATafzilID5Name { get; set; }
        public Guid EATafzilID6 { get; set; }
        public string EATafzilID6Code { get; set; }
        public string EATafzilID6Name { get; set; }
    }
}
