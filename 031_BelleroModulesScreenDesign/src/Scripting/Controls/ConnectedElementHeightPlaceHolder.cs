/*
 * A spacer that ignores hit testing, has zero width, and takes its height from whatever
 * HeightFunction returns at measure time. Its owner calls InvalidateMeasure to make it read the
 * height again.
 */
using System;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Placeholder whose height is taken from a supplied height function.
    /// </summary>
    public class ConnectedElementHeightPlaceHolder : FrameworkElement
    {
        internal Func<double> HeightFunction { get; set; }

        static ConnectedElementHeightPlaceHolder()
        {
            IsHitTestVisibleProperty.OverrideMetadata(typeof(ConnectedElementHeightPlaceHolder), new FrameworkPropertyMetadata(false));
        }

        /// <inheritdoc />
        protected override Size MeasureOverride(Size availableSize)
        {
            // Measures as zero height while no function is assigned, which is the case until the
            // owner's template hooks it up.
            var height = HeightFunction?.Invoke() ?? 0;

            return new Size(0, height);
        }
    }
}
