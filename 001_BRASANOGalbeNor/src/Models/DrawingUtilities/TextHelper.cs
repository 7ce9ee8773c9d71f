/*
 * Measures and lays out text for WPF drawing. LayoutData breaks each newline-separated line into
 * output lines that fit a width, breaking after spaces, hyphens and characters in
 * CJKSRangeDictionary, and sums their height; HorizontalTextRect and VerticalTextRect turn that
 * into a size, swapping the axes for vertical text. In vertical mode, IsUprightInVertical decides
 * for each character whether it takes the metrics' Height() instead of its own width. It uses a
 * font-specific list plus a set of ranges split into blocks by CommonUprightType and tested by the
 * IsCommonUprightType functions. The remaining helpers read single-font metrics from a
 * FormattedText of one space or from the glyph typeface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Media;
using System.Globalization;
using System.Windows;

using BRASANO.GalbeNor.Interfaces.Models;
using System.Windows.Documents;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    internal static class TextHelper
    {
        /// <summary>
        /// Signature of the per-block testers that IsCommonUpright picks by block index.
        /// </summary>
        private delegate bool IsCommonUprightTypeFunc(ushort c);
        /// <summary>
        /// Ranges are inclusive, ascending and non-overlapping. IsCJKOrSymbol stops at the first
        /// range whose end is not below the character, so a range inserted out of order would hide
        /// the ones after it.
        /// </summary>
        private static readonly IList<Tuple<ushort, ushort>> CJKSRangeDictionary
            = new List<Tuple<ushort, ushort>>
        {
            new Tuple<ushort,ushort>(0x02C7, 0x02C7), // Caron
            new Tuple<ushort,ushort>(0x02CA, 0x02CA), // Modifier Letter Acute Accent
            new Tuple<ushort,ushort>(0x02CB, 0x02CB), // Modifier Letter Grave Accent
            new Tuple<ushort,ushort>(0x02D9, 0x02D9), // Dot Above
            new Tuple<ushort,ushort>(0x2E80, 0x2FDF),
            new Tuple<ushort,ushort>(0x2FF0, 0x312F),
            new Tuple<ushort,ushort>(0x31A0, 0x31EF),
            new Tuple<ushort,ushort>(0x3200, 0x4DBF),
            new Tuple<ushort,ushort>(0x4E00, 0x9FFF),
            new Tuple<ushort,ushort>(0xF900, 0xFAFF),
            new Tuple<ushort,ushort>(0xFE30, 0xFE4F),
            new Tuple<ushort,ushort>(0xFF00, 0xFFEF)
        };

        /// <summary>
        /// 中国(簡体)で90度縦倒し表示しない記号のリスト
        /// </summary>
        private static readonly List<ushort> CnSimplifiedTransDictionary = new List<ushort>
        {
            0x2014, 0x2018, 0x2019, 0x201C, 0x201D, 0x2026, 0x3001, 0x3002, 0x3008, 0x3009,
            0x300A, 0x300B, 0x300C, 0x300D, 0x300E, 0x300F, 0x3010, 0x3011, 0x3014, 0x3015,
            0x3016, 0x3017, 0xFF01, 0xFF08, 0xFF09, 0xFF0C, 0xFF0D, 0xFF1A, 0xFF1B, 0xFF1F,
            0xFF3B, 0xFF3D, 0xFF3F, 0xFF5B, 0xFF5D, 0xFF5E, 0xFFE3
        };

        /// <summary>
        /// 中国(繁体)で90度縦倒し表示しない記号のリスト
        /// </summary>
        private static readonly List<ushort> CnTraditionalTransDictionary = new List<ushort>
        {
            0x00AF, 0x00B7, 0x02CD, 0x2025, 0x2026, 0x2223, 0x2225, 0x3001, 0x3002, 0xFE50,
            0xFE51, 0xFE52, 0xFE59, 0xFE5A, 0xFE5B, 0xFE5C, 0xFE5D, 0xFE5E, 0xFF0C, 0xFF0E,
            0xFF3F, 0xFF5E, 0xFFE3
        };

        /// <summary>
        /// 日本語で90度縦倒し表示しない記号のリスト
        /// </summary>
        private static readonly List<ushort> JapaneseTransDictionary = new List<ushort>
        {
            0x2010, 0x2015, 0x2025, 0x2026, 0x2190, 0x2191, 0x2192, 0x2193, 0x2225, 0x2500,
            0x2501, 0x2502, 0x2503, 0x250C, 0x250F, 0x2510, 0x2513, 0x2514, 0x2517, 0x2518,
            0x251B, 0x251C, 0x251D, 0x2520, 0x2523, 0x2524, 0x2525, 0x2528, 0x252B, 0x252C,
            0x252F, 0x2530, 0x2533, 0x2534, 0x2537, 0x2538, 0x253B, 0x253C, 0x253F, 0x2542,
            0x254B, 0x3001, 0x3002, 0x3008, 0x3009, 0x300A, 0x300B, 0x300C, 0x300D, 0x300E,
            0x300F, 0x3010, 0x3011, 0x3013, 0x3014, 0x3015, 0x3041, 0x3043, 0x3045, 0x3047,
            0x3049, 0x3063, 0x3083, 0x3085, 0x3087, 0x308E, 0x30A1, 0x30A3, 0x30A5, 0x30A7,
            0x30A9, 0x30C3, 0x30E3, 0x30E5, 0x30E7, 0x30EE, 0x30F5, 0x30F6, 0x30FC, 0xFF08,
            0xFF09, 0xFF0C, 0xFF0E, 0xFF1D, 0xFF3B, 0xFF3D, 0xFF3F, 0xFF5B, 0xFF5C, 0xFF5D,
            0xFF5E, 0xFFE3
        };

        /// <summary>
        /// The ascent is the baseline offset of the one-space FormattedText built by
        /// FormattedTextOf.
        /// </summary>
        public static double AscentOf(Typeface typeface, double fontSize)
        {
            return FormattedTextOf(typeface, fontSize).Baseline;
        }

        /// <summary>
        /// Height of the same one-space FormattedText.
        /// </summary>
        public static double HeightOf(Typeface typeface, double fontSize)
        {
            return FormattedTextOf(typeface, fontSize).Height;
        }

        /// <summary>
        /// Lays the text out horizontally, wrapping at availableWidth only when textOption.Wrap is
        /// set, since LayoutData treats a width of 0 as no wrapping. The size is the widest output
        /// line by the summed height. Max never sees an empty list, because splitting even ""
        /// yields one line.
        /// </summary>
        public static Size HorizontalTextRect(string text,
                                              Typeface typeface,
                                              double availableWidth,
                                              double fontSize,
                                              ITextLayout textOption,
                                              bool isUnderline)
        {
            var fontMetrics = new FontMetrics(typeface, fontSize);
            var layoutData = LayoutData(text,
                                        fontMetrics,
                                        textOption.LineSpacing,
                                        textOption.Wrap ? availableWidth : 0,
                                        false,
                                        fontSize);

            return new Size(layoutData.Item2.Max(), layoutData.Item3);
        }

        /// <summary>
        /// A character stays upright if it is in the exception list chosen by a substring of the
        /// font family's source name, or in the common upright ranges. The first name that matches
        /// wins, and any other font uses only the common ranges.
        /// </summary>
        public static bool IsUprightInVertical(char c, Typeface typeface)
        {
            bool result = false;
            string fontFamily = typeface.FontFamily.Source;

            if (fontFamily.Contains("AR MobileGothicE1JP Medium(TT"))
            {
                result = (JapaneseTransDictionary.Contains(c) || IsCommonUpright(c));
            }
            else if (fontFamily.Contains("#AR UDShuyuanheiE1B5 Medium(TT"))
            {
                result = (CnTraditionalTransDictionary.Contains(c) || IsCommonUpright(c));
            }
            else if (fontFamily.Contains("AR JingxizcuheiE1GB Demibold(TT")
                     || fontFamily.Contains("AR JingxizcuheiE1GB18030 Demibold(TT"))
            {
                result = (CnSimplifiedTransDictionary.Contains(c) || IsCommonUpright(c));
            }
            else
            {
                result = IsCommonUpright(c);
            }

            return result;
        }

        /// <summary>
        /// Returns a tuple of the output lines, each line's measured width in the same order, and
        /// the total height. The height is the font's Leading() plus lineSpacing and LineSpacing()
        /// once per output line, and a positive availableWidth turns wrapping on. With a width of
        /// 10 and every character 3 wide, "ab cd" reaches 9 after the space, which records a break
        /// after index 2. 'c' then makes 12, so "ab " is emitted with width 9, 3 carries over, and
        /// "cd" ends as a second line of width 6.
        /// </summary>
        public static Tuple<IList<string>, IList<double>, double> LayoutData(string text,
                                                                             FontMetrics fontMetrics,
                                                                             double lineSpacing,
                                                                             double availableWidth,
                                                                             bool isVertical,
                                                                             double fontSize)
        {
            // In vertical mode an upright character advances by the font's Height() rather than by
            // its own width, hence this name.
            double width = fontMetrics.Height();
            // The height starts from Leading() and grows by lineSpacing + lineHeight for every
            // line emitted below, including the last line of each source line.
            double height = fontMetrics.Leading();
            double lineHeight = fontMetrics.LineSpacing();

            var lines = new List<string>();
            var widths = new List<double>();

            foreach (var line in ToLines(text))
            {
                // start is the first index of the pending output line and w its width so far.
                // spaceOrHyphen is the index just after the latest break point, where 0 means
                // none, since a recorded point is always at least 1; sw is the width up to that
                // point.
                int start = 0;
                double w = 0;
                int spaceOrHyphen = 0;
                double sw = 0;

                for (int i = 0; i < line.Length; i++)
                {
                    double charWidth = 0;
                    char c = line.ElementAt(i);
                    bool isJP = IsCJKOrSymbol(c);

                    // Vertical text measures advance along the column, so upright characters take
                    // the font height and all others their own width.
                    if (isVertical)
                    {
                        charWidth = IsUprightInVertical(c, fontMetrics.Typeface()) ? width : fontMetrics.Width(c);
                    }
                    else
                    {
                        charWidth = fontMetrics.Width(c);
                    }

                    w += charWidth;

                    // Overflow: the current character has made the pending line wider than
                    // allowed.
                    if (availableWidth > 0 && (w > availableWidth))
                    {
                        // Breaks at the last recorded point unless the overflowing character is
                        // itself a space or CJK character, which can end a line directly; the text
                        // after the break point carries its width over.
                        if (spaceOrHyphen != 0 && !(c == ' ' || isJP))
                        {
                            lines.Add(line.Substring(start, spaceOrHyphen - start));
                            widths.Add(sw);
                            height += lineSpacing + lineHeight;
                            w -= sw;
                            start = spaceOrHyphen;
                        }
                        else
                        {
                            // A single character wider than the whole width becomes a line of its
                            // own, and the next line starts empty.
                            if (i == start)
                            {
                                lines.Add(line.Substring(start, 1));
                                widths.Add(charWidth);
                                start = i + 1;
                                w = 0;
                            }
                            else
                            {
                                // Otherwise the line ends just before the current character, which
                                // begins the next line with its own width; an overflowing space
                                // therefore leads the next line.
                                lines.Add(line.Substring(start, i - start));
                                widths.Add(w - charWidth);
                                start = i;
                                w = charWidth;
                            }

                            height += lineSpacing + lineHeight;
                        }

                        // After a break, only a hyphen keeps a break point at the current
                        // position; any earlier point lies in an emitted line and is dropped.
                        if (c == '-')
                        {
                            spaceOrHyphen = i + 1;
                            sw = w;
                        }
                        else
                        {
                            spaceOrHyphen = 0;
                            sw = 0;
                        }
                    }
                    else if (c == '-' || c == ' ' || isJP)
                    {
                        // Without overflow, a space, hyphen or CJK character allows a break right
                        // after it.
                        spaceOrHyphen = i + 1;
                        sw = w;
                    }
                }

                // The remainder always becomes a line, even when it is empty, so an empty source
                // line still adds one line of height and a width of 0.
                widths.Add(w);
                height += lineSpacing + lineHeight;
                lines.Add(line.Substring(start));
            }

            return new Tuple<IList<string>, IList<double>, double>(lines, widths, height);
        }

        /// <summary>
        /// Returns the LineHeight property of the one-space FormattedText.
        /// </summary>
        public static double LeadingOf(Typeface typeface, double fontSize)
        {
            return FormattedTextOf(typeface, fontSize).LineHeight;
        }

        /// <summary>
        /// Line spacing is the sum of LineHeight and Height of the one-space text.
        /// </summary>
        public static double LineSpacingOf(Typeface typeface, double fontSize)
        {
            FormattedText formattedText = FormattedTextOf(typeface, fontSize);

            return formattedText.LineHeight + formattedText.Height;
        }

        /// <summary>
        /// Measured exactly like horizontal text.
        /// </summary>
        public static Size RichDocumentRect(string text,
                                            Typeface typeface,
                                            double availableWidth,
                                            double fontSize,
                                            ITextLayout textOption,
                                            bool isUnderline)
        {
            return HorizontalTextRect(text, typeface, availableWidth, fontSize, textOption, isUnderline);
        }

        /// <summary>
        /// Same layout with vertical measuring. The axes swap, so the width is the summed column
        /// height and the height is the longest column.
        /// </summary>
        public static Size VerticalTextRect(string text,
                                            Typeface typeface,
                                            double availableWidth,
                                            double fontSize,
                                            ITextLayout textOption,
                                            bool isUnderline)
        {
            var fontMetrics = new FontMetrics(typeface, fontSize);
            var layoutData = LayoutData(text,
                                        fontMetrics,
                                        textOption.LineSpacing,
                                        textOption.Wrap ? availableWidth : 0,
                                        true,
                                        fontSize);

            return new Size(layoutData.Item3, layoutData.Item2.Max());
        }

        /// <summary>
        /// AdvanceWidths are in em units, so multiplying by the font size gives the width at that
        /// size. Characters missing from the font are measured as a space through GlyphIndex.
        /// </summary>
        public static double WidthOf(char ch, Typeface typeface, double fontsize)
        {
            GlyphTypeface glyphTypeface;
            typeface.TryGetGlyphTypeface(out glyphTypeface);
            ushort glyphIndex = GlyphIndex(ch, glyphTypeface);

            return glyphTypeface.AdvanceWidths[glyphIndex] * fontsize;
        }

        /// <summary>
        /// Bounds are inclusive; the ranges are scanned in order, and the first hit returns true.
        /// </summary>
        private static bool CheckRangeValue(ushort c, Tuple<ushort, ushort>[] areas)
        {
            foreach (var area in areas)
            {
                if (area.Item1 <= c && c <= area.Item2)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the block index, 0 to 16, that IsCommonUpright uses: the index of the first
        /// bound greater than c, or 16 when c is at least 65504. Block k covers areaRanges[k-1] up
        /// to, but not including, areaRanges[k]. Each decimal bound equals the first hex value in
        /// the next block's table; for example, 215 is 0xD7 in IsCommonUprightType2. Bounds and
        /// tables must therefore change together.
        /// </summary>
        private static int CommonUprightType(ushort c)
        {
            ushort[] areaRanges = new ushort[]
            {
                    167,  215,  6320,  8258,
                    8418, 8470, 8494, 8734, 9003,
                    9186, 11026, 12320, 43360, 65104, 65294, 65504
            };

            // The bounds are ascending, so a character at or above areaRanges[7] cannot fall in
            // blocks 0 to 7, and the scan starts at 8. For 0x3042 (12354), the scan starts at 8
            // and stops at 43360, giving block 12.
            int blockNum = c < areaRanges[7] ? 0 : 8;
            for (; blockNum < areaRanges.Length; blockNum++)
            {
                if (c < areaRanges[blockNum])
                {
                    break;
                }
            }

            return blockNum;
        }

        /// <summary>
        /// Metrics come from a single space laid out left to right in the current culture; the
        /// brush only colors the text and does not change the measurement.
        /// </summary>
        private static FormattedText FormattedTextOf(Typeface typeface, double fontSize)
        {
            return new FormattedText(
                               " ",
                               CultureInfo.CurrentCulture,
                               FlowDirection.LeftToRight,
                               typeface,
                               fontSize,
                               Brushes.White);
        }

        /// <summary>
        /// Falls back to the space glyph for characters the font does not map.
        /// </summary>
        private static ushort GlyphIndex(char ch, GlyphTypeface glyphTypeface)
        {
            if (!glyphTypeface.CharacterToGlyphMap.ContainsKey(ch))
            {
                return glyphTypeface.CharacterToGlyphMap[' '];
            }

            return glyphTypeface.CharacterToGlyphMap[ch];
        }

        private static GlyphTypeface GlyphTypefaceOf(Typeface typeface)
        {
            GlyphTypeface glyphTypeface;
            typeface.TryGetGlyphTypeface(out glyphTypeface);

            return glyphTypeface;
        }

        /// <summary>
        /// Relies on CJKSRangeDictionary being ascending: the first range whose end is at or above
        /// c decides, returning true if c is inside it and false if c lies in the gap before it.
        /// 'A' (0x41) is below the first range, so it returns false at once.
        /// </summary>
        private static bool IsCJKOrSymbol(char c)
        {
            foreach (var area in CJKSRangeDictionary)
            {
                if (area.Item1 <= c && c <= area.Item2)
                {
                    return true;
                }
                else if (c <= area.Item2)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the block tester by CommonUprightType's index. The table of 17 delegates must stay
        /// in block order, to match the 17 blocks that the 16 bounds define.
        /// </summary>
        private static bool IsCommonUpright(ushort c)
        {
            IsCommonUprightTypeFunc[] areaToFunc = new IsCommonUprightTypeFunc[]
                    {
                        IsCommonUprightType0,
                        IsCommonUprightType1,
                        IsCommonUprightType2,
                        IsCommonUprightType3,
                        IsCommonUprightType4,
                        IsCommonUprightType5,
                        IsCommonUprightType6,
                        IsCommonUprightType7,
                        IsCommonUprightType8,
                        IsCommonUprightType9,
                        IsCommonUprightType10,
                        IsCommonUprightType11,
                        IsCommonUprightType12,
                        IsCommonUprightType13,
                        IsCommonUprightType14,
                        IsCommonUprightType15,
                        IsCommonUprightType16
                    };

            int blockNum = CommonUprightType(c);

            return areaToFunc[blockNum](c);
        }

        /// <summary>
        /// Block 0 holds everything below 0xA7, and none of it is upright.
        /// </summary>
        private static bool IsCommonUprightType0(ushort c)
        {
            return false;
        }

        /// <summary>
        /// Block 1, 0xA7 up to 0xD6; every block's table holds inclusive ranges that are passed to
        /// CheckRangeValue.
        /// </summary>
        private static bool IsCommonUprightType1(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(167, 167),
                 new Tuple<ushort,ushort>(169,169),
                 new Tuple<ushort,ushort>(174,174),
                 new Tuple<ushort,ushort>(177,177),
                 new Tuple<ushort,ushort>(0xBC, 0xBE)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 10, 0x23E2 up to 0x2B11.
        /// </summary>
        private static bool IsCommonUprightType10(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x23E2, 0x2422),
                 new Tuple<ushort,ushort>(0x2424, 0x24FF),
                 new Tuple<ushort,ushort>(0x25A0, 0x2619),
                 new Tuple<ushort,ushort>(0x2620, 0x2767),
                 new Tuple<ushort,ushort>(0x2776, 0x2793)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 11, 0x2B12 up to 0x301F.
        /// </summary>
        private static bool IsCommonUprightType11(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x2B12, 0x2B2F),
                 new Tuple<ushort,ushort>(0x2B50, 0x2B59),
                 new Tuple<ushort,ushort>(0x2BB8, 0x2BFF),
                 new Tuple<ushort,ushort>(0x2E80, 0x3007),
                 new Tuple<ushort,ushort>(0x3012, 0x3013)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 12, 0x3020 up to 0xA95F.
        /// </summary>
        private static bool IsCommonUprightType12(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x3020, 0x302F),
                 new Tuple<ushort,ushort>(0x3031, 0x309F),
                 new Tuple<ushort,ushort>(0x30A1, 0x30FB),
                 new Tuple<ushort,ushort>(0x30FD, 0x3126),
                 new Tuple<ushort,ushort>(0x3128, 0xA4CF)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 13, 0xA960 up to 0xFE4F.
        /// </summary>
        private static bool IsCommonUprightType13(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0xA960, 0xA97F),
                 new Tuple<ushort,ushort>(0xAC00, 0xD7FF),
                 new Tuple<ushort,ushort>(0xE000, 0xFAFF),
                 new Tuple<ushort,ushort>(0xFE10, 0xFE1F),
                 new Tuple<ushort,ushort>(0xFE30, 0xFE48)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 14, 0xFE50 up to 0xFF0D.
        /// </summary>
        private static bool IsCommonUprightType14(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0xFE50, 0xFE57),
                 new Tuple<ushort,ushort>(0xFE5F, 0xFE62),
                 new Tuple<ushort,ushort>(0xFE67, 0xFE6F),
                 new Tuple<ushort,ushort>(0xFF01, 0xFF07),
                 new Tuple<ushort,ushort>(0xFF0A, 0xFF0C)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 15, 0xFF0E up to 0xFFDF.
        /// </summary>
        private static bool IsCommonUprightType15(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0xFF0E, 0xFF19),
                 new Tuple<ushort,ushort>(0xFF1F, 0xFF3A),
                 new Tuple<ushort,ushort>(0xFF3C, 0xFF3C),
                 new Tuple<ushort,ushort>(0xFF3E, 0xFF3E),
                 new Tuple<ushort,ushort>(0xFF40, 0xFF5A)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 16, 0xFFE0 and above, with four ranges instead of five.
        /// </summary>
        private static bool IsCommonUprightType16(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0xFFE0, 0xFFE2),
                 new Tuple<ushort,ushort>(0xFFE4, 0xFFE7),
                 new Tuple<ushort,ushort>(0xFFF0, 0xFFF8),
                 new Tuple<ushort,ushort>(0xFFFC, 0xFFFD)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 2, 0xD7 up to 0x18AF.
        /// </summary>
        private static bool IsCommonUprightType2(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0xD7, 0xD7),
                 new Tuple<ushort,ushort>(0xF7,0xF7),
                 new Tuple<ushort,ushort>(0x2EA, 0x2EB),
                 new Tuple<ushort,ushort>(0x1100, 0x11FF),
                 new Tuple<ushort,ushort>(0x1401, 0x167F)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 3, 0x18B0 up to 0x2041.
        /// </summary>
        private static bool IsCommonUprightType3(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x18B0, 0x18FF),
                 new Tuple<ushort,ushort>(0x2016,0x2016),
                 new Tuple<ushort,ushort>(0x2020, 0x2021),
                 new Tuple<ushort,ushort>(0x2030, 0x2031),
                 new Tuple<ushort,ushort>(0x203B, 0x203C)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 4, 0x2042 up to 0x20E1.
        /// </summary>
        private static bool IsCommonUprightType4(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x2042, 0x2042),
                 new Tuple<ushort,ushort>(0x2047, 0x2049),
                 new Tuple<ushort,ushort>(0x2051, 0x2051),
                 new Tuple<ushort,ushort>(0x2065, 0x2065),
                 new Tuple<ushort,ushort>(0x20DD, 0x20E0)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 5, 0x20E2 up to 0x2115.
        /// </summary>
        private static bool IsCommonUprightType5(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x20E2, 0x20E4),
                 new Tuple<ushort,ushort>(0x2100, 0x2101),
                 new Tuple<ushort,ushort>(0x2103, 0x2109),
                 new Tuple<ushort,ushort>(0x210F, 0x210F),
                 new Tuple<ushort,ushort>(0x2113, 0x2114)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 6, 0x2116 up to 0x212D.
        /// </summary>
        private static bool IsCommonUprightType6(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x2116, 0x2117),
                 new Tuple<ushort,ushort>(0x211E, 0x2123),
                 new Tuple<ushort,ushort>(0x2125, 0x2125),
                 new Tuple<ushort,ushort>(0x2127, 0x2127),
                 new Tuple<ushort,ushort>(0x2129, 0x2129)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 7, 0x212E up to 0x221D.
        /// </summary>
        private static bool IsCommonUprightType7(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x212E, 0x212E),
                 new Tuple<ushort,ushort>(0x2135, 0x213f),
                 new Tuple<ushort,ushort>(0x2145, 0x214A),
                 new Tuple<ushort,ushort>(0x214C, 0x214D),
                 new Tuple<ushort,ushort>(0x214F, 0x218F)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 8, 0x221E up to 0x232A.
        /// </summary>
        private static bool IsCommonUprightType8(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x221E, 0x221E),
                 new Tuple<ushort,ushort>(0x2234, 0x2235),
                 new Tuple<ushort,ushort>(0x2300, 0x2307),
                 new Tuple<ushort,ushort>(0x230C, 0x231F),
                 new Tuple<ushort,ushort>(0x2324, 0x2328)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Block 9, 0x232B up to 0x23E1.
        /// </summary>
        private static bool IsCommonUprightType9(ushort c)
        {
            var areas = new Tuple<ushort, ushort>[]{
                 new Tuple<ushort,ushort>(0x232B, 0x232B),
                 new Tuple<ushort,ushort>(0x237D, 0x239A),
                 new Tuple<ushort,ushort>(0x23BE, 0x23CD),
                 new Tuple<ushort,ushort>(0x23CF, 0x23CF),
                 new Tuple<ushort,ushort>(0x23D1, 0x23DB)};

            return CheckRangeValue(c, areas);
        }

        /// <summary>
        /// Splits on '\n' only, so a '\r' before it stays in the line and is measured. The result
        /// always has at least one element, even for an empty string.
        /// </summary>
        private static IEnumerable<string> ToLines(string text)
        {
            return text.Split('\n');
        }
    }
}
