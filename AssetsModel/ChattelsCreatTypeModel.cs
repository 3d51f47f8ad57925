/*
 * Holds a create type with int and Guid keys and a name, and has no behavior.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class ChattelsCreatTypeModel
    {
        public int CreatTypeID { get; set; }
        public Guid GCreatTypeID { get; set; }
        public string CreatTypeName { get; set; }
    }
}
