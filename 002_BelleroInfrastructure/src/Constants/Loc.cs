using System;
using System.Windows.Markup;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Infrastructure.Constants
{
    /// <summary>
    /// Markup extension giving the text of <see cref="Key"/> among the localized strings of <see cref="Assembly"/>
    /// in the current culture, looked up as <see cref="LocalizationFactory"/> looks texts up.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class Loc : MarkupExtension
    {
        private const string Dictionary = "LocalizedStrings";

        public string Assembly { get; set; }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return LocExtension.GetLocalizedValue<string>(Assembly + ":" + Dictionary + ":" + Key);
        }
    }
}
