/*
 * Attached properties TargetProperty and Key set an element's target property to a localized text.
 * Whenever either one changes, the text is looked up with LocalizationTextProvider in the assembly
 * named by the element's ResxLocalizationProvider default assembly. An element that is not loaded
 * yet waits for its Loaded event. A plain value is written, not a binding, so the text is read
 * again only when one of the two properties changes.
 */
using System.Windows;
using WPFLocalizeExtension.Providers;

namespace Bellero.Core.Localization
{
    /// <summary>
    /// Sets the property <see cref="TargetPropertyProperty"/> of an element to the localized text <see cref="KeyProperty"/> of the
    /// element's localization assembly (<see cref="ResxLocalizationProvider.DefaultAssemblyProperty"/>); set in code, it takes
    /// the text once the element is loaded, when all three are known.
    /// </summary>
    public static class LocalizedBinding
    {
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached(
            "TargetProperty", typeof(DependencyProperty), typeof(LocalizedBinding), new PropertyMetadata(null, OnChanged));

        public static readonly DependencyProperty KeyProperty = DependencyProperty.RegisterAttached(
            "Key", typeof(string), typeof(LocalizedBinding), new PropertyMetadata(null, OnChanged));

        public static DependencyProperty GetTargetProperty(DependencyObject obj) => (DependencyProperty)obj.GetValue(TargetPropertyProperty);

        public static void SetTargetProperty(DependencyObject obj, DependencyProperty value) => obj.SetValue(TargetPropertyProperty, value);

        public static string GetKey(DependencyObject obj) => (string)obj.GetValue(KeyProperty);

        public static void SetKey(DependencyObject obj, string value) => obj.SetValue(KeyProperty, value);

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a FrameworkElement that is not loaded waits; any other DependencyObject is
            // updated at once.
            if (d is FrameworkElement element && !element.IsLoaded)
            {
                // Removing before adding keeps a single handler when both properties are set
                // before load, so Update runs once.
                element.Loaded -= OnLoaded;
                element.Loaded += OnLoaded;
                return;
            }

            Update(d);
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            // The handler unhooks itself, so a later reload of the element does not look up the
            // text again.
            element.Loaded -= OnLoaded;
            Update(element);
        }

        private static void Update(DependencyObject d)
        {
            var target = GetTargetProperty(d);
            var key = GetKey(d);
            // Nothing is written until both are set; for example, setting Key first does nothing,
            // and then setting TargetProperty writes the text.
            if (target != null && !string.IsNullOrEmpty(key))
            {
                // With no default assembly, GetLocalizedText returns the key, so the element shows
                // the key.
                d.SetValue(target, LocalizationTextProvider.Default.GetLocalizedText(ResxLocalizationProvider.GetDefaultAssembly(d), key));
            }
        }
    }
}
