/*
 * Holds a division with int and Guid keys and a name, and has no behavior.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ChattelsDivisionModel
    {
        public int DivisionID { get; set; }
        public Guid GDivisionID { get; set; }
        public string DivisionName { get; set; }
    }
}
