/*
 * Pairs a byte ChangePayTypeCode, ranging from 0 to 255, with its name.
 */
namespace DORSANEX.AssetsModel
{
    public class ChangePayTypeModel
    {
        public byte ChangePayTypeCode { get; set; }
        public string ChangePayTypeName { get; set; }
    }
}
