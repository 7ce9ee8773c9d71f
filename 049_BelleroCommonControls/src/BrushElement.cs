/*
 * Pairs a WPF Brush with a list of ColorElement entries that describe its colors, and classifies,
 * copies, converts, compares and prints that pair. BrushType is worked out from the runtime type
 * of the held brush. ConverterTo replaces the brush and the list together when switching between
 * none, solid and linear gradient, taking default colors from a caller-supplied color set looked
 * up by key. Equals checks list lengths first, then compares the entries pairwise and the brushes
 * by kind-specific properties. The static CreateColorElementList overloads each build a
 * one-element list.
 */
namespace Bellero.CommonControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Media;

    /// <summary>
    /// Brushの構成情報を保持するクラス
    /// </summary>
    public class BrushElement
    {
        /// <summary>
        /// Brush
        /// </summary>
        private Brush _brush;

        /// <summary>
        /// ColorList
        /// </summary>
        private IList<ColorElement> _colorList;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrushElement"/> class.
        /// </summary>
        public BrushElement()
        {
            // Starting with an empty list lets Clone, ToString and Equals iterate and count
            // without a null check on an element made without colors; the brush stays null, which
            // BrushType reports as None.
            this._colorList = new List<ColorElement>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrushElement"/> class.
        /// </summary>
        /// <param name="brush">Brush</param>
        public BrushElement(Brush brush)
            : this()
        {
            // The brush reference is stored as passed, not cloned; the empty list still comes from
            // the chained parameterless constructor.
            this._brush = brush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrushElement"/> class.
        /// </summary>
        /// <param name="brush">Brush</param>
        /// <param name="colors">Brushで使う色リスト</param>
        public BrushElement(Brush brush, IList<ColorElement> colors)
            : this(brush)
        {
            // The caller's list object itself replaces the empty one from the chained constructor,
            // so changes made through ColorList or by ConverterTo's Clear are seen by the caller
            // too, and the reverse.
            this._colorList = colors;
        }

        /// <summary>
        /// Gets Brush
        /// </summary>
        public Brush Brush
        {
            get
            {
                return this._brush;
            }
        }

        /// <summary>
        /// Gets Brushの種類
        /// </summary>
        public Defines.BrushType BrushType
        {
            get
            {
                // Checks run on the runtime type; null or any brush kind other than these three,
                // for example an ImageBrush, leaves None.
                var resultBrushType = Defines.BrushType.None;

                if (this._brush is SolidColorBrush)
                {
                    resultBrushType = Defines.BrushType.Simple;
                }
                else if (this._brush is LinearGradientBrush)
                {
                    resultBrushType = Defines.BrushType.LinearGradient;
                }
                else if (this._brush is RadialGradientBrush)
                {
                    resultBrushType = Defines.BrushType.RadialGradient;
                }

                return resultBrushType;
            }
        }

        /// <summary>
        /// Gets ColorList
        /// </summary>
        public IList<ColorElement> ColorList
        {
            get
            {
                // Returns the live list rather than a copy; Clone fills a fresh element's list
                // through this getter.
                return this._colorList;
            }
        }

        /// <summary>
        /// デタッチコピーを作る
        /// </summary>
        /// <returns>ディープコピーされたBrushElement</returns>
        public BrushElement Clone()
        {
            // Brush.Clone, a Freezable copy, gives the new element its own modifiable brush, and
            // the chosen constructor leaves it with an empty list that the loop below fills.
            var result = this._brush == null ? new BrushElement() : new BrushElement(this._brush.Clone());

            foreach (var element in this._colorList)
            {
                // Each entry is rebuilt by ColorElement.Clone from its color, index and offset, so
                // the two lists share no ColorElement objects.
                result.ColorList.Add(element.Clone());
            }

            return result;
        }

        /// <summary>
        /// 全ブラシタイプのコンバート
        /// </summary>
        /// <param name="type">変換後のブラシタイプ</param>
        /// <param name="colorSetDictionary">コンバートに使うカラーセット</param>
        public void ConverterTo(Defines.BrushType type, IDictionary<string, Tuple<int, uint>> colorSetDictionary)
        {
            // Only None, Simple and LinearGradient change state; the rest leave brush and list
            // untouched. Each entry of colorSetDictionary holds an int used as the ColorIndex in
            // Item1 and a packed 0xRRGGBB value in Item2; with a Dictionary a missing key throws
            // KeyNotFoundException.
            switch (type)
            {
                case Defines.BrushType.None:
                    this._brush = null;
                    // Clear empties the existing list object in place, so a list handed to the
                    // two-argument constructor is emptied too.
                    this._colorList.Clear();
                    break;
                case Defines.BrushType.Simple:

                    // ブラシなしの場合デフォルトのブラシのコンバータ
                    if (this._brush == null)
                    {
                        // Unpacks the packed value by masking and shifting, e.g. 0x3366CC gives R
                        // 0x33 (51), G 0x66 (102), B 0xCC (204); alpha is forced to 0xFF and bits
                        // above the low 24 are dropped by the masks.
                        var colorAccent = colorSetDictionary["CL_ACCENT"].Item2;
                        var brushColorAccent = new Color()
                        {
                            A = 0xFF,
                            R = (byte)((0xFF0000 & colorAccent) >> 16),
                            G = (byte)((0x00FF00 & colorAccent) >> 8),
                            B = (byte)(0x0000FF & colorAccent)
                        };
                        // The new brush is solid, so the gradient check that follows is skipped
                        // for this path.
                        this._brush = new SolidColorBrush(brushColorAccent);
                        this._colorList = new List<ColorElement>()
                        {
                            new ColorElement(brushColorAccent, colorSetDictionary["CL_ACCENT"].Item1)
                        };
                    }

                    // グラデーションブラシからのコンバータ
                    if (this._brush is LinearGradientBrush)
                    {
                        // Takes the first stop in collection order, not the lowest offset; on an
                        // empty stop collection FirstOrDefault yields null and the brush is not
                        // replaced.
                        var convSrcBrush = (this._brush as LinearGradientBrush).GradientStops.FirstOrDefault();
                        if (convSrcBrush != null)
                        {
                            this._brush = new SolidColorBrush(convSrcBrush.Color);
                        }

                        // カラーエレメント整備
                        var convSrcColorElement = this._colorList.FirstOrDefault();

                        // With no entry to carry over, the break leaves the switch with the list
                        // as it was, here empty.
                        if (convSrcColorElement == null)
                        {
                            break;
                        }

                        // The surviving entry keeps color and index, but this overload's
                        // constructor leaves the offset at its default of -1, dropping the old
                        // gradient offset.
                        this._colorList = CreateColorElementList(convSrcColorElement.Color, convSrcColorElement.ColorIndex);
                    }

                    // A brush that is already solid, or is a radial gradient, reaches here
                    // unchanged.
                    break;
                case Defines.BrushType.LinearGradient:

                    // ブラシなしの場合デフォルトのブラシのコンバータ
                    if (this._brush == null)
                    {
                        var colorAccent = colorSetDictionary["CL_ACCENT"].Item2;
                        // Both accent keys must be present in the color set for this default to be
                        // built.
                        var colorAccentPlus50 = colorSetDictionary["CL_ACCENT_Plus50"].Item2;

                        var brushColorAccent = new Color()
                        {
                            A = 0xFF,
                            R = (byte)((0xFF0000 & colorAccent) >> 16),
                            G = (byte)((0x00FF00 & colorAccent) >> 8),
                            B = (byte)(0x0000FF & colorAccent)
                        };

                        var brushColorAccentPlus50 = new Color()
                        {
                            A = 0xFF,
                            R = (byte)((0xFF0000 & colorAccentPlus50) >> 16),
                            G = (byte)((0x00FF00 & colorAccentPlus50) >> 8),
                            B = (byte)(0x0000FF & colorAccentPlus50)
                        };

                        // With angle 0 this constructor makes a left-to-right gradient whose two
                        // stops sit at offsets 0 and 1, matching the offsets given to the two list
                        // entries below.
                        this._brush = new LinearGradientBrush(brushColorAccent, brushColorAccentPlus50, 0);
                        // new double() is 0, so the entries mirror the stops at offsets 0 and 1
                        // and record each color's index from the color set.
                        this._colorList = new List<ColorElement>()
                        {
                            new ColorElement(brushColorAccent, colorSetDictionary["CL_ACCENT"].Item1, new double()),
                            new ColorElement(brushColorAccentPlus50, colorSetDictionary["CL_ACCENT_Plus50"].Item1, 1d)
                        };
                    }

                    // ソリッドカラーブラシからのコンバータ
                    if (this._brush is SolidColorBrush)
                    {
                        // Only the end color comes from the color set; the start color is taken
                        // from the existing solid brush below.
                        var colorAccentPlus50 = colorSetDictionary["CL_ACCENT_Plus50"].Item2;
                        var brushColorAccentPlus50 = new Color()
                        {
                            A = 0xFF,
                            R = (byte)((0xFF0000 & colorAccentPlus50) >> 16),
                            G = (byte)((0x00FF00 & colorAccentPlus50) >> 8),
                            B = (byte)(0x0000FF & colorAccentPlus50)
                        };

                        var convSrcBrush = this._brush as SolidColorBrush;
                        // Because the null case above already made a gradient brush, this branch
                        // runs only for a brush that was solid on entry.
                        this._brush = new LinearGradientBrush(convSrcBrush.Color, brushColorAccentPlus50, 0);

                        // Reads the first entry through ColorList; if the list is empty, the brush
                        // becomes a gradient while the list is left empty.
                        var convSrcColorElement = this.ColorList.FirstOrDefault();
                        if (convSrcColorElement != null)
                        {
                            this._colorList = new List<ColorElement>()
                            {
                                new ColorElement(convSrcColorElement.Color, convSrcColorElement.ColorIndex, 0d),
                                new ColorElement(brushColorAccentPlus50, colorSetDictionary["CL_ACCENT_Plus50"].Item1, 1d)
                            };
                        }
                    }

                    break;
                // No conversion is done toward a radial gradient; brush and list remain as they
                // are.
                case Defines.BrushType.RadialGradient:
                    break;
                default:
                    break;
            }
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Null and objects that are not a BrushElement never compare equal.
            if (obj == null)
            {
                return false;
            }

            var element = obj as BrushElement;
            if (element == null)
            {
                return false;
            }

            // Needed because Zip in EqualsColorList stops at the shorter list: without it [a] and
            // [a, b] would pair only a with a and compare equal.
            if (this.ColorList.Count != element.ColorList.Count)
            {
                return false;
            }

            // Both the entries and the brushes must match; entries are compared through each
            // left-hand entry's own Equals override.
            return this.EqualsColorList(this.ColorList, element.ColorList)
                && this.EqualsBrush(this.Brush, element.Brush);
        }

        /// <summary>
        /// ハッシュコードを返します
        /// </summary>
        /// <returns>オブジェクトの識別値</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Builds a multi-line dump: the type name, the brush summary, the entry count, then
            // each entry numbered from 1 followed by its own ToString; numbers use the invariant
            // culture so the text does not vary with locale.
            var result = new StringBuilder();
            result.Append(base.ToString());
            result.AppendLine();
            result.Append("_brush = ");
            result.Append(this.ToStringBrush(this._brush));
            result.AppendLine();
            result.Append("color element count is ");
            result.Append(this._colorList.Count().ToString(System.Globalization.CultureInfo.InvariantCulture));
            result.AppendLine();

            var count = 1;
            foreach (var colorElement in this._colorList)
            {
                result.Append("element number is ");
                result.Append(count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                result.AppendLine();
                result.Append(colorElement.ToString());
                result.AppendLine();
                count++;
            }

            return result.ToString();
        }

        /// <summary>
        /// GradientStopの比較用の比較クラス
        /// </summary>
        private class GradientStopComparer : EqualityComparer<GradientStop>
        {
            /// <inheritdoc/>
            public override bool Equals(GradientStop x, GradientStop y)
            {
                // A pair where either stop is null counts as equal; otherwise offset and then
                // color must both match.
                if (x != null && y != null)
                {
                    // object.Equals on the boxed doubles uses Double.Equals, so two NaN offsets
                    // compare equal here.
                    if (!object.Equals(x.Offset, y.Offset))
                    {
                        return false;
                    }

                    if (!Color.Equals(x.Color, y.Color))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <inheritdoc/>
            public override int GetHashCode(GradientStop obj)
            {
                return obj != null ? obj.GetHashCode() : 0;
            }
        }

        /// <summary>
        /// brushが持っている情報の比較
        /// </summary>
        /// <param name="brush1">比較基準1</param>
        /// <param name="brush2">比較基準2</param>
        /// <returns>比較結果</returns>
        private bool EqualsBrush(Brush brush1, Brush brush2)
        {
            // Two solid brushes, two linear brushes, two radial brushes or two null brushes can
            // compare equal; every other combination yields false.
            if (brush1 is SolidColorBrush
                && brush2 is SolidColorBrush)
            {
                // Only the Color is compared; other Brush properties such as Opacity and Transform
                // are not part of the result.
                return ((SolidColorBrush)brush1).Color == ((SolidColorBrush)brush2).Color;
            }
            else if (brush1 is LinearGradientBrush
                && brush2 is LinearGradientBrush)
            {
                var linearGradientBrush1 = brush1 as LinearGradientBrush;
                var linearGradientBrush2 = brush2 as LinearGradientBrush;

                // Points are compared exactly, so any difference in a coordinate, however small,
                // yields false.
                if (linearGradientBrush1.StartPoint != linearGradientBrush2.StartPoint)
                {
                    return false;
                }

                if (linearGradientBrush1.EndPoint != linearGradientBrush2.EndPoint)
                {
                    return false;
                }

                // Checking the count first lets the sequence comparison below assume equal
                // lengths.
                if (linearGradientBrush1.GradientStops.Count != linearGradientBrush2.GradientStops.Count)
                {
                    return false;
                }

                var comparer = new GradientStopComparer();
                // Sorting by offset makes stop order irrelevant: (1, red), (0, blue) equals (0,
                // blue), (1, red). OrderBy is stable, so stops sharing an offset keep their
                // collection order and must line up in that order.
                var linearGradientBrush1SortedStops =
                    linearGradientBrush1.GradientStops.OrderBy(x => x.Offset);
                var linearGradientBrush2SortedStops =
                    linearGradientBrush2.GradientStops.OrderBy(x => x.Offset);

                if (!linearGradientBrush1SortedStops.SequenceEqual(linearGradientBrush2SortedStops, comparer))
                {
                    return false;
                }

                return true;
            }
            else if (brush1 is RadialGradientBrush
                && brush2 is RadialGradientBrush)
            {
                var radialGradientBrush1 = (RadialGradientBrush)brush1;
                var radialGradientBrush2 = (RadialGradientBrush)brush2;

                // Same rule as the linear case, with center, gradient origin and both radii in
                // place of the start and end points.
                return radialGradientBrush1.Center == radialGradientBrush2.Center
                    && radialGradientBrush1.GradientOrigin == radialGradientBrush2.GradientOrigin
                    && radialGradientBrush1.RadiusX == radialGradientBrush2.RadiusX
                    && radialGradientBrush1.RadiusY == radialGradientBrush2.RadiusY
                    && radialGradientBrush1.GradientStops.Count == radialGradientBrush2.GradientStops.Count
                    && radialGradientBrush1.GradientStops.OrderBy(x => x.Offset).SequenceEqual(
                        radialGradientBrush2.GradientStops.OrderBy(x => x.Offset), new GradientStopComparer());
            }
            else
            {
                // This also returns false when both sides hold the same instance of another brush
                // kind, since only null pairs reach true here.
                return brush1 == null && brush2 == null;
            }
        }

        /// <summary>
        /// ColorElement保持しているリストの比較
        /// </summary>
        /// <param name="colorList1">比較基準1</param>
        /// <param name="colorList2">比較基準2</param>
        /// <returns>比較結果</returns>
        private bool EqualsColorList(IList<ColorElement> colorList1, IList<ColorElement> colorList2)
        {
            // IList<ColorElement> のColorElementそれぞれを比較する
            foreach (var colors in colorList1.Zip(colorList2, (element1, element2) => new { element1, element2 }))
            {
                // Calls Equals on the entry from the first list, so a derived entry such as
                // GradientBarColorElement applies its own override.
                if (!colors.element1.Equals(colors.element2))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// brushが持っている情報を文字列に含めて返す
        /// </summary>
        /// <param name="brush">brush</param>
        /// <returns>情報を含めた文字列</returns>
        private string ToStringBrush(Brush brush)
        {
            var result = new StringBuilder();

            // Solid brushes print ARGB and opacity on one line, linear gradients print their
            // points, stop count and each stop on separate lines, other non-null brushes use
            // Brush.ToString, and null gives an empty string.
            if (brush is SolidColorBrush)
            {
                var solidColorBrush = brush as SolidColorBrush;
                result.Append("SolidColorBrush A:");
                result.Append(solidColorBrush.Color.A.ToString(System.Globalization.CultureInfo.InvariantCulture));
                result.Append(" R:");
                result.Append(solidColorBrush.Color.R.ToString(System.Globalization.CultureInfo.InvariantCulture));
                result.Append(" G:");
                result.Append(solidColorBrush.Color.G.ToString(System.Globalization.CultureInfo.InvariantCulture));
                result.Append(" B:");
                result.Append(solidColorBrush.Color.B.ToString(System.Globalization.CultureInfo.InvariantCulture));
                result.Append(" Opacity:");
                result.Append(solidColorBrush.Opacity.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (brush is LinearGradientBrush)
            {
                var gradientBrush = brush as LinearGradientBrush;
                result.Append("Gradient StartPoint : ");
                result.AppendLine(gradientBrush.StartPoint.ToString());
                result.Append(" EtartPoint : ");
                result.AppendLine(gradientBrush.EndPoint.ToString());
                result.Append(" stops count is ");
                // Count() here is the LINQ extension over the stop collection and gives the same
                // number as its Count property.
                result.AppendLine(gradientBrush.GradientStops.Count().ToString(System.Globalization.CultureInfo.InvariantCulture));

                var count = 1;
                foreach (var stop in gradientBrush.GradientStops)
                {
                    result.Append("stop number is ");
                    result.AppendLine(count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    result.Append(" A:");
                    result.Append(stop.Color.A.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    result.Append(" R:");
                    result.Append(stop.Color.R.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    result.Append(" G:");
                    result.Append(stop.Color.G.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    result.Append(" B:");
                    result.Append(stop.Color.B.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    result.Append(" Offset:");
                    result.AppendLine(stop.Offset.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    count++;
                }
            }
            else if (brush != null)
            {
                result.Append(brush.ToString());
            }

            return result.ToString();
        }

        /// <summary>
        /// カラーエレメントが保持するリストを生成(初期値)
        /// </summary>
        /// <returns>引数に渡されたカラーで生成された色の情報を保持するColorElementクラスのリスト</returns>
        public static IList<ColorElement> CreateColorElementList()
        {
            // The default entry has index and offset -1, so IsIndirect is false on it.
            return new List<ColorElement>()
            {
                new ColorElement()
            };
        }

        /// <summary>
        /// カラーエレメントが保持するリストを生成
        /// </summary>
        /// <param name="color">色</param>
        /// <returns>引数に渡されたカラーで生成された色の情報を保持するColorElementクラスのリスト</returns>
        public static IList<ColorElement> CreateColorElementList(Color color)
        {
            // Index and offset stay -1, so the entry is direct and its Value is the packed RGB of
            // the color.
            return new List<ColorElement>()
            {
                new ColorElement(color)
            };
        }

        /// <summary>
        /// カラーエレメントが保持するリストを生成
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="colorIndex">色のインデックス</param>
        /// <returns>引数に渡されたカラーで生成された色の情報を保持するColorElementクラスのリスト</returns>
        public static IList<ColorElement> CreateColorElementList(Color color, int colorIndex)
        {
            // The offset stays at its default of -1; ConverterTo uses this overload when
            // collapsing a gradient to a solid brush.
            return new List<ColorElement>()
            {
                new ColorElement(color, colorIndex)
            };
        }

        /// <summary>
        /// カラーエレメントが保持するリストを生成
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="offset">オフセット値</param>
        /// <returns>引数に渡されたカラーで生成された色の情報を保持するColorElementクラスのリスト</returns>
        public static IList<ColorElement> CreateColorElementList(Color color, double offset)
        {
            // The index stays at -1, so the entry is direct and its Value is packed from the
            // color.
            return new List<ColorElement>()
            {
                new ColorElement(color, offset)
            };
        }

        /// <summary>
        /// カラーエレメントが保持するリストを生成
        /// </summary>
        /// <param name="color">色</param>
        /// <param name="colorIndex">色のインデックス</param>
        /// <param name="offset">オフセット値</param>
        /// <returns>引数に渡されたカラーで生成された色の情報を保持するColorElementクラスのリスト</returns>
        public static IList<ColorElement> CreateColorElementList(Color color, int colorIndex, double offset)
        {
            // Sets color, index and offset together; an index of -1 still leaves the entry direct.
            return new List<ColorElement>()
            {
                new ColorElement(color, colorIndex, offset)
            };
        }
    }
}
