/*
 * Minimal lookup row giving an inventory's Guid, code and name.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceInventoryLookupModel
    {
        public Guid GInvID { get; set; }
        public string InvCode { get; set; }
        public string InvName { get; set; }
    }
}
