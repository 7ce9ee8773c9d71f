/*
 * Draws a horizontal pixel ruler: a gray border, minor and major ticks, numeric labels at major
 * ticks, an optional highlight band and an optional red marker line. Positions are in ruler units
 * and are multiplied by Zoom to get pixels. CountShift is the unit value at the left edge. Marks
 * chooses whether ticks and the band hang from the top edge or rise from the bottom. Every
 * property is registered with AffectsRender, so any change redraws through OnRender.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Infrastructure.Controls
{
    public class PixelRuler : FrameworkElement
    {
        #region DependencyProperties

        /// <summary>
        /// Ruler length in units; ignored while AutoSize is on.
        /// </summary>
        public static readonly DependencyProperty LengthProperty
           = DependencyProperty.Register("Length",
               typeof(double), typeof(PixelRuler),
               new FrameworkPropertyMetadata(
                   20d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AutoSizeProperty
            = DependencyProperty.Register("AutoSize",
                typeof(bool), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pixels per ruler unit.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom",
                typeof(double), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    1d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SmallStepProperty =
            DependencyProperty.Register("SmallStep",
                typeof(double), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    25d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Major ticks and labels appear only where a SmallStep position is a multiple of Step.
        /// </summary>
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register("Step",
                typeof(double), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    100d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The -1000 defaults for HighlightEnd, HighlightStart and Chip are never drawn while
        /// CountShift is -1000 or more, because drawing needs the value to exceed CountShift.
        /// </summary>
        public static readonly DependencyProperty HighlightEndProperty =
            DependencyProperty.Register("HighlightEnd",
                typeof(double), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    -1000d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HighlightStartProperty =
            DependencyProperty.Register("HighlightStart",
                typeof(double), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    -1000d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ChipProperty =
            DependencyProperty.Register("Chip",
                typeof(double), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    -1000d, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Ruler value shown at the left edge.
        /// </summary>
        public static readonly DependencyProperty CountShiftProperty =
            DependencyProperty.Register("CountShift",
                typeof(int), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarksProperty =
            DependencyProperty.Register("Marks",
                typeof(MarksLocation), typeof(PixelRuler),
                new FrameworkPropertyMetadata(
                    MarksLocation.Up, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region Properties

        public double Length
        {
            get
            {
                if (AutoSize)
                {
                    // With AutoSize the ruler covers the full rendered width: 400 pixels at Zoom 2
                    // give a Length of 200 units.
                    return ActualWidth / Zoom;
                }
                return (double)GetValue(LengthProperty);
            }
            set => SetValue(LengthProperty, value);
        }

        public bool AutoSize
        {
            get => (bool)GetValue(AutoSizeProperty);
            set
            {
                SetValue(AutoSizeProperty, value);
                InvalidateVisual();
            }
        }

        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set
            {
                SetValue(ZoomProperty, value);
                InvalidateVisual();
            }
        }

        public double SmallStep
        {
            get => (double)GetValue(SmallStepProperty);
            set
            {
                SetValue(SmallStepProperty, value);
                InvalidateVisual();
            }
        }

        public double Step
        {
            get => (double)GetValue(StepProperty);
            set
            {
                SetValue(StepProperty, value);
                InvalidateVisual();
            }
        }

        public double HighlightEnd
        {
            get => (double)GetValue(HighlightEndProperty);
            set => SetValue(HighlightEndProperty, value);
        }

        public double HighlightStart
        {
            get => (double)GetValue(HighlightStartProperty);
            set => SetValue(HighlightStartProperty, value);
        }

        public double Chip
        {
            get => (double)GetValue(ChipProperty);
            set => SetValue(ChipProperty, value);
        }

        public int CountShift
        {
            get => (int)GetValue(CountShiftProperty);
            set => SetValue(CountShiftProperty, value);
        }

        public MarksLocation Marks
        {
            get => (MarksLocation)GetValue(MarksProperty);
            set => SetValue(MarksProperty, value);
        }

        #endregion

        #region Constructors

        static PixelRuler()
        {
            // Makes 20 the default Height, which the constructor reads for _segmentHeight.
            HeightProperty.OverrideMetadata(typeof(PixelRuler),
                new FrameworkPropertyMetadata(20d));
        }

        public PixelRuler()
        {
            // Height here is the value before XAML or styles apply, normally the default 20, which
            // gives 10. It is computed once and does not follow later Height changes.
            _segmentHeight = Height - 10d;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Length of major ticks in pixels. It is also the label offset when marks are at the
        /// bottom.
        /// </summary>
        private readonly double _segmentHeight;

        private readonly Pen _borderPen = new Pen(Brushes.Gray, 1d);
        private readonly Brush _highlightBrush = new SolidColorBrush(Color.FromRgb(135, 206, 250));
        private readonly Pen _p = new Pen(Brushes.Black, 1d);
        private readonly Pen _redPen = new Pen(Brushes.Red, 2d);
        private readonly Pen _thinPen = new Pen(Brushes.Black, 0.5);

        #endregion

        #region Overrided Methods

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Full ruler width in pixels.
            var allLength = Length*Zoom;

            // Splits CountShift into a whole number of Steps plus countShift. CountShift 250 with
            // Step 100 gives (int)1.5 = 1 and 250 - 100 = 150; CountShift 0 gives (int)-1 and 0 +
            // 100 = 100. Counter i maps to x = (i - countShift) * Zoom, and since the split-off
            // part is whole Steps, major ticks still fall on multiples of Step.
            var countShift = CountShift - (int)((CountShift - Step) / Step) * Step;
            var shift = countShift * Zoom;

            drawingContext.DrawRectangle(null, _borderPen, new Rect(new Point(0d, 0d), new Point(allLength, Height)));

            // Drawn only when Chip lies right of the left edge; at Zoom 2 and CountShift 100, Chip
            // 130 sits at x = 60.
            if (Chip - CountShift > 0.0)
            {
                drawingContext.DrawLine(
                    _redPen,
                    new Point((Chip - CountShift) * Zoom, 0.0),
                    new Point((Chip - CountShift) * Zoom, Height));
            }

            // The band is drawn when either end lies right of the left edge, and its width
            // includes HighlightEnd: Start 5 and End 9 at Zoom 2 and CountShift 0 give x = 10 and
            // width 10.
            if (HighlightStart - CountShift > 0.0 || HighlightEnd - CountShift > 0.0)
            {
                var x = (HighlightStart - CountShift)*Zoom;
                var w = (HighlightEnd - HighlightStart + 1) * Zoom;

                // A band starting left of the edge is clipped by shortening it: x = -6, w = 10
                // becomes x = 0, w = 4.
                if (x < 0.0)
                {
                    w += x;
                    x = 0.0;
                }
                if (w < 0.0)
                {
                    // A negative width, from End lying before Start, is drawn as a 2-pixel band.
                    w = 2;
                }

                // Up puts the band in the top half, otherwise in the bottom half.
                if (Marks == MarksLocation.Up)
                {
                    drawingContext.DrawRectangle(_highlightBrush, null, new Rect(x, 0.0, w, Height / 2));
                }
                else
                {
                    drawingContext.DrawRectangle(_highlightBrush, null, new Rect(x, Height / 2, w, Height / 2));
                }
            }

            var typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

            // Labels are built as raw glyph runs from Arial's glyph typeface, so rendering throws
            // if none is available.
            if (!typeface.TryGetGlyphTypeface(out var glyphTypeface))
            {
                throw new InvalidOperationException("No glyphtypeface found");
            }

            // i counts ruler units from 0 in SmallStep increments up to Length + countShift.
            // Positions before countShift fall left of x = 0 and are skipped, so drawing starts at
            // the left edge.
            for (var i=0.0; i<Length+countShift; i+=SmallStep)
            {
                var shiftedI = i * Zoom;

                if (shiftedI - shift < 0.0)
                {
                    continue;
                }

                double s, e;

                if (Marks == MarksLocation.Up)
                {
                    s = 0;
                    // Top ticks hang from y = 0, bottom ticks rise from Height. With Height 20 and
                    // _segmentHeight 10, major ticks are 10 pixels long and minor ticks 5 in both
                    // layouts.
                    e = i % Step == 0.0 ? _segmentHeight : _segmentHeight / 2;
                }
                else
                {
                    s = Height;
                    e = i % Step == 0.0 ? _segmentHeight : _segmentHeight * 1.5;
                }
                drawingContext.DrawLine(_thinPen, new Point(shiftedI - shift, s), new Point(shiftedI - shift, e));

                // Labels go only on major ticks, and never at i = 0.
                if (i.Equals(0.0) || i % Step != 0.0 || i >= Length + countShift)
                {
                    continue;
                }

                // Shows the real ruler value: with CountShift 250 and countShift 150, i = 200
                // reads 300, drawn at x = 50 when Zoom is 1.
                var label = (i + CountShift - countShift).ToString(CultureInfo.InvariantCulture);

                var g = new ushort[label.Length];
                var w = new double[label.Length];
                double width = 0;
                var fontSize = 10d;

                for (var c = 0; c < label.Length; c++)
                {
                    var glyph = glyphTypeface.CharacterToGlyphMap[label[c]];
                    g[c] = glyph;
                    // Advance widths are in em units, so multiplying by the 10-pixel font size
                    // gives pixels. Their sum is used to centre the label on its tick.
                    var advance = glyphTypeface.AdvanceWidths[glyph] * fontSize;
                    w[c] = advance;
                    width += advance;
                }

                if (Marks == MarksLocation.Up)
                {
                    // With marks at the top, the baseline sits 2 pixels above the bottom edge,
                    // below the ticks.
                    var p = new Point(shiftedI - shift - width / 2, Height - 2);
                    var r = new GlyphRun(glyphTypeface, 0, false, fontSize, g, p, w, null, null, null, null, null, null);
                    drawingContext.DrawGlyphRun(Brushes.DimGray, r);
                }
                else
                {
                    // With marks at the bottom, the baseline sits 2 pixels above the tops of the
                    // major ticks, at y = 8 for the default height.
                    var p = new Point(shiftedI - shift - width / 2, Height - _segmentHeight - 2);
                    var r = new GlyphRun(glyphTypeface, 0, false, fontSize, g, p, w, null, null, null, null, null, null);
                    drawingContext.DrawGlyphRun(Brushes.DimGray, r);
                }
            }
        }

        #endregion
    }
}
