// Stand-in for WPFLocalizeExtension's Extensions.LocExtension (outside library, not served by NuGet):
// a markup extension giving the localized value of a key, and the static lookup used from code.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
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
            return GetLocalizedValue<T>(key, null, null);
        }

        /// <summary>
        /// The value of <paramref name="key"/> in the current culture, passed through <paramref name="converter"/>
        /// (with <paramref name="converterParameter"/>) when one is given, then converted to <typeparamref name="T"/>.
        /// </summary>
        public static T GetLocalizedValue<T>(string key, IValueConverter converter, object converterParameter)
        {
            var culture = LocalizeDictionary.Instance.Culture;
            var value = LocalizeDictionary.Instance.GetLocalizedObject(key, culture);
            if (converter != null)
            {
                value = converter.Convert(value, typeof(T), converterParameter, culture);
            }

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

            var typeConverter = TypeDescriptor.GetConverter(typeof(T));
            return typeConverter.CanConvertFrom(value.GetType()) ? (T)typeConverter.ConvertFrom(null, culture, value) : default(T);
        }
    }
}
