/*
 * Defines the prefix string for property inspector localization keys.
 */
namespace Bellero.ScriptServices.Constants
{
  public static class StringConstants
  {
    public const string PropertyInspectorLocalizationAssembly = "Bellero.PropertyInspector.Localization:LocalizedStrings:";
  }
}
