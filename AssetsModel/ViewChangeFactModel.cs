/*
 * Holds one display row of four text fields, with the fact date kept as a string.
 */
namespace DORSANEX.AssetsModel
{
    public class ViewChangeFactModel
    {
        public string ChattelsActName { get; set; }
        public string CostCenterName { get; set; }
        public string FactDate { get; set; }
        public string TahvilGirande { get; set; }
    }
}
