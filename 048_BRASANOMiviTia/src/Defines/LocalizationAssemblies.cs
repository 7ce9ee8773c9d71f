/*
 * One shared read-only string that joins a localization assembly and resource prefix with colons.
 */
namespace BRASANO.MiviTia.Defines
{
    public static class LocalizationAssemblies
    {
        public static readonly string MainLocalizationAssembly = "Bellero.Main.Localization:LocalizedStrings:";
    }
}
