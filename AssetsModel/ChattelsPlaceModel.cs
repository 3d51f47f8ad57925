/*
 * Holds a place with int and Guid keys, a name and a code. It also holds a GChattelsPlaceParentID
 * Guid of the same type as its own Guid key.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ChattelsPlaceModel
    {
        public int ChattelsPlaceID { get; set; }
        public Guid GChattelsPlaceID { get; set; }
        public string ChattelsPlaceName { get; set; }
        public string ChattelsPlaceCode { get; set; }
        public Guid GChattelsPlaceParentID { get; set; }
    }
}
