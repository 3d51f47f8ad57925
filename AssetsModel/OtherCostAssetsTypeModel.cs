/*
 * Holds one other-cost type with its text code, name, Guid and int id.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class OtherCostAssetsTypeModel
    {
        public string OtherCostAssetsTypeCode { get; set; }
        public string OtherCostAssetsTypeName { get; set; }
        public Guid GOtherCostAssetsTypeID { get; set; }
        public int OtherCostAssetsTypeID { get; set; }
    }
}
