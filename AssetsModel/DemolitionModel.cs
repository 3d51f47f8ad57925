/*
 * Holds a demol year and month, both as strings, with no parsing or range check.
 */
namespace DORSANEX.AssetsModel
{
    public class DemolitionModel
    {
        public string DemolYear { get; set; }
        public string DemolMonth { get; set; }
    }
}
