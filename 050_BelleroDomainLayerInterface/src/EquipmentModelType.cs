/*
 * Holds equipment model name strings whose values differ from their member names; only AGLink's
 * value begins with a dot.
 */
namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Equipment Model Type Constants
    /// </summary>
    public static class EquipmentModelType
    {
        public const string AGLink = ".AGLink";

        public const string ByteEquipment = "MultiByteEquipment";

        public const string Model = "SeriesModel";

        public const string SiemensInternalNameForTia = "SiemensTIAEquipment";
    }
}
