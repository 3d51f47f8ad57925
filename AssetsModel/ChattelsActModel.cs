/*
 * Pairs an int ChattelsActID with its name and holds no logic.
 */
namespace DORSANEX.AssetsModel
{
    public class ChattelsActModel
    {
        public int ChattelsActID { get; set; }
        public string ChattelsActName { get; set; }
    }
}
