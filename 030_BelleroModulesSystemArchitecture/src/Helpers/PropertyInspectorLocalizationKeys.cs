/*
 * Exposes fixed localization keys for the property inspector's name, target interface and IP
 * address labels.
 */
namespace Bellero.Modules.SystemArchitecture.Helpers
{
    public static class PropertyInspectorLocalizationKeys
    {
        public static string Name => "PI_NAME";
        public static string TargetInterface => "PI_USB_BARCODE_READER_TARGET_INTERFACE";
        public static string IPAddress => "PI_USB_BARCODE_READER_IPADDRESS";
    }
}
