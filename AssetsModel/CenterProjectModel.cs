/*
 * Holds an int Kind, a Guid id, and one sub-detail's Guid, code and name; it has no logic.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class CenterProjectModel
    {
        public int Kind { get; set; }
        public Guid GID { get; set; }
        public Guid GSubDetailID { get; set; }
        public string SubDetailCode { get; set; }
        public string SubDetailName { get; set; }
    }
}
