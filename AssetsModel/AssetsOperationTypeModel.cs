/*
 * Pairs an int AssetsOperationTypeID with its name and holds no logic.
 */
namespace DORSANEX.AssetsModel
{
    public class AssetsOperationTypeModel
    {
        public int AssetsOperationTypeID { get; set; }
        public string AssetsOperationTypeName { get; set; }
    }
}
