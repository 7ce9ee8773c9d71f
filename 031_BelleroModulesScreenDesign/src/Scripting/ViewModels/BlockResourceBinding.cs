/*
 * A OneTime WPF Binding whose source is the BlockResourceManager singleton and whose path is its
 * indexer with the resource key, so the bound value is the localized string. Three attached
 * properties, Key, AltKey and TargetProperty, each run UpdateBinding when they change, which binds
 * the element's target property to a new BlockResourceBinding once a key and a target are both
 * present. Key wins over AltKey, and AltKey is skipped if it contains '^'.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockResourceBinding : Binding
    {
        public static readonly DependencyProperty KeyProperty = DependencyProperty.RegisterAttached("Key",
            typeof(string), typeof(BlockResourceBinding), new FrameworkPropertyMetadata(UpdateBinding));
        public static readonly DependencyProperty AltKeyProperty = DependencyProperty.RegisterAttached("AltKey",
            typeof(string), typeof(BlockResourceBinding), new FrameworkPropertyMetadata(UpdateBinding));
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty",
            typeof(DependencyProperty), typeof(BlockResourceBinding), new FrameworkPropertyMetadata(UpdateBinding));

        /// <summary>
        /// The key becomes an indexer path; for key "Title" the path "[Title]" reads
        /// Instance["Title"]. OneTime means the text is read once and is not re-read later.
        /// </summary>
        public BlockResourceBinding(string resourceKey) : base($"[{resourceKey}]")
        {
            Mode = BindingMode.OneTime;
            Source = BlockResourceManager.Instance;
        }

        /// <summary>
        /// Each accessor throws ArgumentNullException for a null object before touching the
        /// attached property.
        /// </summary>
        public static string GetKey(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return dependencyObject.GetValue(KeyProperty) as string;
        }

        public static void SetKey(DependencyObject dependencyObject, string value)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(KeyProperty, value);
        }

        public static string GetAltKey(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return dependencyObject.GetValue(AltKeyProperty) as string;
        }

        public static void SetAltKey(DependencyObject dependencyObject, string value)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(AltKeyProperty, value);
        }

        public static DependencyProperty GetTargetProperty(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            return dependencyObject.GetValue(TargetPropertyProperty) as DependencyProperty;
        }

        public static void SetTargetProperty(DependencyObject dependencyObject, DependencyProperty value)
        {
            if (dependencyObject == null)
            {
                throw new ArgumentNullException(nameof(dependencyObject));
            }

            dependencyObject.SetValue(TargetPropertyProperty, value);
        }

        /// <summary>
        /// Runs on every change of any of the three properties, returning early until both a key
        /// and a target are set, so the order in which they are assigned does not matter.
        /// </summary>
        private static void UpdateBinding(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var key = GetKey(d);

            if (string.IsNullOrEmpty(key))
            {
                key = GetAltKey(d);

                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

                // An AltKey containing '^' is ignored; a non-empty Key is used without this check.
                if (key.IndexOf('^') >= 0)
                {
                    return;
                }
            }

            // The element is cast to FrameworkElement to call SetBinding, so any other
            // DependencyObject throws InvalidCastException once a key and target are set.
            var prop = GetTargetProperty(d);

            if (prop == null)
            {
                return;
            }

            ((FrameworkElement) d).SetBinding(prop, new BlockResourceBinding(key));
        }
    }
}
