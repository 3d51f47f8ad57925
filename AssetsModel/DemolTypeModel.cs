namespace DORSANEX.AssetsModel
{
    /// <summary>
    /// Byte code/name pair. The chattel models copy DemolTypeName beside DemolTypeCode.
    /// </summary>
    public class DemolTypeModel
    {
        public byte DemolTypeCode { get; set; }
        public string DemolTypeName { get; set; }
    }
}
