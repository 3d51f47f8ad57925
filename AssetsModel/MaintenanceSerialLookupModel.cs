/*
 * Holds one serial's lookup row as settable properties: Guid keys, the serial number, the serial
 * and warranty dates kept as text, and the number, name and plaque text of its current Chattels.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class MaintenanceSerialLookupModel
    {
        public Guid GKalaSerialID { get; set; }
        public Guid GKalaID { get; set; }
        public string SerialNo { get; set; }
        public string SerialDate { get; set; }
        public string WarrantyDate { get; set; }
        public Guid GCurrentChattelsID { get; set; }
        public string CurrentChattelsNo { get; set; }
        public string CurrentChattelsName { get; set; }
        public string CurrentPlaqueNo { get; set; }
    }
}
