/*
 * Registers an attached property that stores a PreviewTabAssistedInfo on any UIElement, with null
 * as the default. The getter returns null for a null element, and the setter does nothing for one.
 */
using System.Windows;
using Prism.Regions;
using Prism.Regions.Behaviors;
using Xceed.Wpf.AvalonDock.Layout;
using Microsoft.Xaml.Behaviors;

namespace Bellero.Main.PreviewTabHelpers
{
    /// <summary>
    /// Extension for Caliburn.Micro. Not allowed for Prism.
    /// </summary>
    public static class PreviewTabAttachedProperties
    {
        /// <summary>
        /// The property metadata has no change callback, so setting the value has no effect beyond
        /// storing it.
        /// </summary>
        public static readonly DependencyProperty PreviewTabInfoProperty =
            DependencyProperty.RegisterAttached("PreviewTabInfo", typeof(PreviewTabAssistedInfo), typeof(PreviewTabAttachedProperties),
                new FrameworkPropertyMetadata(null));

        public static PreviewTabAssistedInfo GetPreviewTabInfo(UIElement element)
        {
            return (PreviewTabAssistedInfo)element?.GetValue(PreviewTabInfoProperty);
        }

        public static void SetPreviewTabInfo(UIElement element, PreviewTabAssistedInfo value)
        {
            element?.SetValue(PreviewTabInfoProperty, value);
        }
    }
}
