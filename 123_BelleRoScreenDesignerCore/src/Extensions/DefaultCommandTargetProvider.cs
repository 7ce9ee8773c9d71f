using System.Windows;
using System.Windows.Media;
using BelleRo.ScreenDesigner.Core.Editor;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// Finds the screen canvas a routed command acts on: from the command's source (what a host
    /// knows about it first, then the visual tree above it), else the canvas the host calls active.
    /// </summary>
    public class DefaultCommandTargetProvider
    {
        public ScreenCanvas GetScreenCanvas(RoutedEventArgs e)
        {
            if (e != null)
            {
                foreach (var source in new[] { e.OriginalSource, e.Source })
                {
                    var canvas = GetFromKnownSourceOverride(source) ?? FindInAncestors(source as DependencyObject);
                    if (canvas != null)
                    {
                        return canvas;
                    }
                }
            }
            return GetActiveScreenCanvas();
        }

        protected virtual ScreenCanvas GetFromKnownSourceOverride(object source) => null;

        protected virtual ScreenCanvas GetActiveScreenCanvas() => null;

        private static ScreenCanvas FindInAncestors(DependencyObject current)
        {
            while (current != null)
            {
                switch (current)
                {
                    case ScreenCanvas canvas:
                        return canvas;
                    case ScreenEditorControl editor:
                        return editor.ScreenCanvas;
                }
                current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }
    }
}
