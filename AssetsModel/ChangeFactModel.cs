/*
 * Holds one change-fact entry for a chattels item: the act applied, the cost center and structure,
 * approval number, date and person, sell and pay prices, a status code, and two sub-detail slots.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ChangeFactModel
    {
        public int ChangeFactID { get; set; }
        public Guid GChangeFactID { get; set; }
        public Guid GChattelsID { get; set; }
        /// <summary>
        /// FactDate is a string and MiladiFactDate is a DateTime; nothing here converts between
        /// them or keeps them equal.
        /// </summary>
        public string FactDate { get; set; }
        public Guid GCostCenterID { get; set; }
        public string CostCenterName { get; set; }
        public Guid GStructureID { get; set; }
        public string StructureName { get; set; }
        public int ChattelsActID { get; set; }
        public string ChattelsActName { get; set; }
        public string OkNo { get; set; }
        public string OkDate { get; set; }
        public Guid GOkPers { get; set; }
        public string OkPersName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Both prices are decimal and default to 0.
        /// </summary>
        public decimal SellPrice { get; set; }
        public decimal PayPrice { get; set; }
        /// <summary>
        /// This is an int, while ChattelsInfoModel and ChattelsReport hold AssetsStatusCode as a
        /// byte.
        /// </summary>
        public int AssetsStatusCode { get; set; }
        public Guid GSubDetailID5 { get; set; }
        public string SubDetailName5 { get; set; }
        public Guid GSubDetailID6 { get; set; }
        public string SubDetailName6 { get; set; }
        public DateTime MiladiFactDate { get; set; }
    }
}
