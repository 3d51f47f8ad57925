/*
 * Display row for one asset operation in a repair case, giving the operation's number, date and
 * chattels data.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceRepairCaseAssetOperationModel
    {
        public Guid GMaintenanceAssetOperationLinkID { get; set; }
        /// <summary>
        /// Rows carry AttemptNo rather than an attempt Guid, so they relate to an attempt by
        /// number.
        /// </summary>
        public int AttemptNo { get; set; }
        public byte AssetOperationTypeCode { get; set; }
        public string ChattelsNo { get; set; }
        public string ChattelsName { get; set; }
        public string PlaqueNo { get; set; }
        public Guid GAssetOperationID { get; set; }
        public string OperationNo { get; set; }
        public string OperationDate { get; set; }
        public string Description { get; set; }
    }
}
