/*
 * Holds seven string properties and has no behavior of its own; each value stays null until set.
 */
namespace Bellero.DomainLayer.Interface.Models.Device
{
    public class Checksum
    {
        public string SL_Cid { set; get; }
        public string SL_Mid { set; get; }
        public string SL_Aid { set; get; }
        public string SL_Lid { set; get; }
        public string SL_Did { set; get; }
        public string SL_UsesComplexType { set; get; }
        public string SL_ExternalFileName { set; get; }
    }
}
