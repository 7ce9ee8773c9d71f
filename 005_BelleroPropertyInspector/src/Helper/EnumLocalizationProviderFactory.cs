/*
 * Maps a property's full name to a provider of integer enum values paired with localization keys.
 * Only "Preferences.DrawingMode" yields a provider; any other name, a null property or an empty
 * name yields null.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Engine;

namespace Bellero.PropertyInspector.Helper
{
    public static class EnumLocalizationProviderFactory
    {
        /// <summary>
        /// T plays no part in the result: the provider is chosen only by the property's full name.
        /// </summary>
        public static IEnumLocalizationProvider<int> GetLocalizationProviderForInt<T>(IProperty property)
        {
            string propertyName= property?.GetFullName();

            if (string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            switch (propertyName)
            {
                case "Preferences.DrawingMode":
                    {
                        return new DrawingModeEnumLocalizationProvider();
                    }
            }

            return null;
        }
    }

    public class DrawingModeEnumLocalizationProvider : IEnumLocalizationProvider<int>
    {
        /// <summary>
        /// Each call builds a new list of three values, 1 to 3, each paired with a resource key
        /// rather than with display text.
        /// </summary>
        public System.Collections.Generic.IList<EnumValueModel<int>> GetEnumValueModels()
        {
             return new System.Collections.Generic.List<EnumValueModel<int>>(3)
            {
                new EnumValueModel<int>(1, "PI_DRAWINGMODE_NEXTSCREEN"),
                new EnumValueModel<int>(2, "PI_DRAWINGMODE_PREVIOUSSCREEN"),
                new EnumValueModel<int>(3, "PI_DRAWINGMODE_COMPATIBLEMODE")
            };
        }
    }
}
