namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;

    /// <summary>
    /// Text font shape management class. Provides API for glyph management.
    /// </summary>
    internal class FontMetrics
    {
        /// <summary>
        /// list name font use Truetype font
        /// </summary>
        private static readonly List<string> ttfFonts = new List<string> { "AR Hebe Sans Th", "AR Hebe Sans Hi", "AR Droid Sans Hebrew", "AR Hebe Sans Ar" };

        /// <summary>
        /// font size
        /// </summary>
        private double _fontSize;

        /// <summary>
        /// glyphTypeface of the font
        /// </summary>
        private GlyphTypeface glyphTypeface;

        /// <summary>
        /// typeface of the font
        /// </summary>
        private Typeface typeface;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontMetrics"/> class.
        /// </summary>
        /// <param name="tf">font typeface</param>
        /// <param name="size">font size</param>
        public FontMetrics(Typeface tf, double size)
        {
            // Every metric below reads glyphTypeface, so the typeface given here must be one for
            // which TryGetGlyphTypeface succeeds.
            this._fontSize = size;
            this.typeface = tf;

            // Get Glyph from typeface
            this.typeface.TryGetGlyphTypeface(out this.glyphTypeface);
        }

        /// <summary>
        /// Ascent line position Y coordinate. Provides API for acquiring ascent.
        /// </summary>
        /// <returns>Ascent line position Y coordinate: Glyph height</returns>
        public double Ascent()
        {
            // Glyph typeface metrics are fractions of the em size, so they are scaled by the font
            // size. A baseline of 0.9 at size 20 gives 18.
            return this.glyphTypeface.Baseline * this._fontSize;
        }

        /// <summary>
        /// Descent line position Y coordinate. Provides API for acquiring descent.
        /// </summary>
        /// <returns>Descent line position Y coordinate: Glyph height - Ascent</returns>
        public double Descent()
        {
            // Derived rather than read, so it always equals Height minus Ascent.
            return this.Height() - this.Ascent();
        }

        /// <summary>
        /// font height. Provides API for acquiring font height.
        /// </summary>
        /// <returns>Difference in height between the upper and lower line pitch.</returns>
        public double Height()
        {
            return this.glyphTypeface.Height * this._fontSize;
        }

        /// <summary>
        /// font leading. Provides API for acquiring font leading.
        /// </summary>
        /// <remarks>No API equivalent value.</remarks>
        /// <returns>0</returns>
        public double Leading()
        {
            return 0;
        }

        /// <summary>
        /// font line space. Provides API for acquiring font line pitch.
        /// </summary>
        /// <returns>line pitch</returns>
        public double LineSpacing()
        {
            return this.typeface.FontFamily.LineSpacing * this._fontSize;
        }

        /// <summary>
        /// overline position. Provides API for acquiring the position of lines added to the surface of the text.
        /// </summary>
        /// <returns>Ascent + 1</returns>
        public double OverlinePos()
        {
            // One unit above the ascent, whatever the font size.
            return this.Ascent() + 1;
        }

        /// <summary>
        /// Return Typeface
        /// </summary>
        /// <returns>Typeface</returns>
        public Typeface Typeface()
        {
            return this.typeface;
        }

        /// <summary>
        /// underline position. Provides API for acquiring the position of lines added to the surface of the text.
        /// </summary>
        /// <remarks>No API equivalent value.</remarks>
        /// <returns>1.546875</returns>
        public double UnderlinePos()
        {
            return 1.546875;
        }

        /// <summary>
        /// underline thickness. Provides API for acquiring the thickness of the line added to the surface of the text.
        /// </summary>
        /// <returns>Lines added to the surface of the text</returns>
        public double UnderlineThickness()
        {
            return this.typeface.UnderlineThickness * this._fontSize;
        }

        /// <summary>
        /// --Font information---glyph information acquisition.获取文本中的glyph中字符宽度
        /// </summary>
        /// <param name="c">character</param>
        /// <remarks>Provides API for acquiring character width included in glyphs acquired through text.</remarks>
        /// <returns>Character Width</returns>
        public double Width(char c)
        {
            // Fonts whose family source contains a ttfFonts name use the plain scaled advance
            // width. All others go through TrueTypeWidthToMobileWidth, which snaps to its own
            // fixed-point steps.
            if (IsUseTrueTypeFont(this.typeface.FontFamily.Source))
            {
                return this.glyphTypeface.AdvanceWidths[this.GlyphIndex(c)] * this._fontSize;
            }

            return TrueTypeWidthToMobileWidth(this.glyphTypeface.AdvanceWidths[this.GlyphIndex(c)], this._fontSize);
        }

        /// <summary>
        /// Bit-AND operation of numerical value and specified numerical value.
        /// </summary>
        /// <param name="value">Target value.</param>
        /// <param name="digit">Numerical value.</param>
        /// <returns>AND operation result.</returns>
        private static int BITAND(int value, int digit)
        {
            return value & digit;
        }

        /// <summary>
        /// Bit-left-shift operation of the target value.
        /// </summary>
        /// <param name="value">Target value.</param>
        /// <param name="amount">Amount of bit-left-shift.</param>
        /// <returns>Result of bit-left-shift operation.</returns>
        private static int BITLSHIFT(int value, int amount)
        {
            return value << amount;
        }

        /// <summary>
        /// Bit-right-shift operation of the target value.
        /// </summary>
        /// <param name="value">Target value.</param>
        /// <param name="amount">Amount of bit-right-shift.</param>
        /// <returns>Result of bit-right-shift operation.</returns>
        private static int BITRSHIFT(int value, int amount)
        {
            return value >> amount;
        }

        /// <summary>
        /// Bit-right-shift operation of the target value.
        /// </summary>
        /// <param name="value">Target value.</param>
        /// <param name="amount">Amount of bit-right-shift.</param>
        /// <returns>Result of bit-right-shift operation.</returns>
        private static int BITRSHIFT(double value, int amount)
        {
            return BITRSHIFT((int)value, amount);
        }

        /// <summary>
        /// Floor function of the target value.
        /// </summary>
        /// <param name="value">Target value.</param>
        /// <returns>Calculated value.</returns>
        private static double FLOOR(double value)
        {
            return Math.Floor(value);
        }

        /// <summary>
        /// Determine whether to use TrueType of the specified source.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <returns>If Truetype true is used, if not, false is returned.</returns>
        private static bool IsUseTrueTypeFont(string source)
        {
            // This is a case-sensitive substring match, so a family source that merely contains a
            // listed name also matches.
            return ttfFonts.Any(x => source.Contains(x));
        }

        /// <summary>
        /// Round process of the target value.
        /// </summary>
        /// <param name="value">Original value.</param>
        /// <param name="decimals">Number of decimals.</param>
        /// <returns>Calculated value.</returns>
        private static int ROUND(double value, int decimals)
        {
            // AwayFromZero makes 2.5 round to 3, where the default rounding would give 2.
            return (int)Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Convert TrueType character width to Mobile character width. (For JDK FONT)
        /// Calculate character width of Mobile screen from advance width acquired by typeface of WPF.
        /// I'm having trouble implementing, so I use the one converted to JAVA as is.
        /// It may not breathe properly with any font.
        /// </summary>
        /// <param name="advanceWidth">Original advanceWidth.</param>
        /// <param name="fontSize">Original fontSize.</param>
        /// <returns>Calculated character width.</returns>
        private static double TrueTypeWidthToMobileWidth(double advanceWidth, double fontSize)
        {
            // Worked example: advanceWidth 0.5 at size 20 gives Dx 10, Fx 638, rt 9 and a fraction
            // of 1.4375, so the result is 10.4375.
            double Dx = advanceWidth * fontSize;
            double sY = fontSize;
            // The rounded pixel width is shifted left by 6 bits, which gives it six fractional
            // bits.
            int one = BITLSHIFT(ROUND(Dx, 0), 6);
            double sYb = sY * 4096;
            // one << 16 is done in int, so a rounded width of 512 or more passes the int range and
            // wraps. Subtracting 0x20 before the floor takes an exact multiple of sYb down one
            // step (512 becomes 511 in the example). The double is truncated to int before the
            // final shift.
            int Fx = BITRSHIFT(FLOOR((BITLSHIFT(one, 16) - 0x00000020) / sYb) * sYb / 64, 10);

            // BITAND returns int, so each division is an integer division and each flag is 0 or 1.
            double MnS = BITAND(Fx, 0x00000020) / 32;
            double MnY = 0.5;
            double MnD = BITAND(Fx, 0x00000010) / 16;
            double MnY_ = MnY / 2;
            double Ftd = BITAND(Fx, 0x00000008) / 8;
            double DMn_ = MnY_ / 2;
            double SMnD = BITAND(Fx, 0x00000004) / 4;
            double SMnY_ = DMn_ / 2;
            double FstS = BITAND(Fx, 0x00000002) / 2;
            double FstY_ = SMnY_ / 2;
            int StSY = BITAND(Fx, 0x00000001);
            double StS = FstY_ / 2;
            // The six low bits of Fx add fixed weights: 0.5 each for bits 5 and 4, then 0.25 for
            // bit 3, 0.125 for bit 2, 0.0625 for bit 1 and 0.015625 for bit 0. Together they add
            // at most 1.453125.
            double Mxs = StSY * StS;
            double PSS = FstS * SMnY_;
            double SdsD = SMnD * DMn_;
            double PSdDt = Ftd * MnY_;
            double SMns = MnD * MnY;
            double SSnD = MnS * MnY;

            // float pos
            int rt = BITRSHIFT(Fx, 6);
            double rtd = Mxs + PSS + SdsD + PSdDt + SMns + SSnD;
            // rt is Fx without its six low bits, and the fraction from those bits is added on top.
            double tc = rt + rtd;
            return tc;
        }

        /// <summary>
        /// Represents the API for obtaining glyph index.
        /// </summary>
        /// <param name="c">character</param>
        /// <returns>glyph index</returns>
        private ushort GlyphIndex(char c)
        {
            // Characters the font does not map are measured as a space, so the font must map ' '
            // itself.
            if (!this.glyphTypeface.CharacterToGlyphMap.ContainsKey(c))
            {
                return this.glyphTypeface.CharacterToGlyphMap[' '];
            }

            return this.glyphTypeface.CharacterToGlyphMap[c];
        }
    }
}
