// Stand-in for WPFLocalizeExtension's Extensions.LocExtension (outside library, not served by NuGet):
// a markup extension giving the localized value of a key, and the static lookup used from code.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    [MarkupExtensionReturnType(typeof(object))]
    public class LocExtension : MarkupExtension
    {
        public LocExtension()
        {
        }

        public LocExtension(string key)
        {
            Key = key;
        }

        /// <summary>"Assembly:Dictionary:Key".</summary>
        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject as DependencyObject;
            return LocalizeDictionary.Instance.DefaultProvider?.GetLocalizedObject(Key, target, LocalizeDictionary.Instance.Culture);
        }

        /// <summary>The value of <paramref name="key"/> in the current culture, converted to <typeparamref name="T"/>.</summary>
        public static T GetLocalizedValue<T>(string key)
        {
            return GetLocalizedValue<T>(key, LocalizeDictionary.Instance.Culture);
        }

        public static T GetLocalizedValue<T>(string key, CultureInfo culture)
        {
            var value = LocalizeDictionary.Instance.GetLocalizedObject(key, culture);
            if (value == null)
            {
                return default(T);
            }

            if (value is T typed)
            {
                return typed;
            }

            if (typeof(T) == typeof(string))
            {
                return (T)(object)Convert.ToString(value, culture);
            }

            var converter = TypeDescriptor.GetConverter(typeof(T));
            return converter.CanConvertFrom(value.GetType()) ? (T)converter.ConvertFrom(null, culture, value) : default(T);
        }
    }
}
