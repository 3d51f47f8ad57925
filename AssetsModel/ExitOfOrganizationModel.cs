/*
 * Holds an exit-of-organization entry with int and Guid keys and a name. AssetsExitFromOrganModel
 * carries a Guid with the same name.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ExitOfOrganizationModel
    {
        public int ExitOfOrganizationID { get; set; }
        public Guid GExitOfOrganizationID { get; set; }
        public string ExitOfOrganizationName { get; set; }
    }
}
