namespace DORSANEX.AssetsModel
{
    /// <summary>
    /// Byte code/name pair. The chattel models copy TransferableName beside TransferableCode.
    /// </summary>
    public class ChattelsTransferableModel
    {
        public byte TransferableCode { get; set; }
        public string TransferableName { get; set; }
    }
}
