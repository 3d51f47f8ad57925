/*
 * Holds one kala item: int and Guid keys, number, name, group Guid, a vahed1 string, and further
 * descriptive fields, most of them strings.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class KalaModel
    {
        public int KalaID { get; set; }
        public Guid GKalaID { get; set; }
        public string KalaNo { get; set; }
        public string KalaName { get; set; }
        public Guid GGroupID { get; set; }
        public string vahed1 { get; set; }
        public string MojodiCtrl { get; set; }
        public string FaniNo { get; set; }
        public string PeygiriNo { get; set; }
        /// <summary>
        /// Length, High, Width and Weight are strings while HEIGHT and SCALE are ints, and nothing
        /// here relates High to HEIGHT.
        /// </summary>
        public string Length { get; set; }
        public string High { get; set; }
        public string Width { get; set; }
        public string Weight { get; set; }
        public string KalaStatus { get; set; }
        public int HEIGHT { get; set; }
        public int SCALE { get; set; }
        /// <summary>
        /// barCode is an int here, while the chattels models hold BarCode as a string.
        /// </summary>
        public int barCode { get; set; }
    }
}
