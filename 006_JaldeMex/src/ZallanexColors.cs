/*
 * Holds the program's palette as static readonly System.Drawing colours; SETreeView reads
 * SEBackGround and SEText from it. Each FromArgb colour here is fully opaque.
 */
using System.Drawing;

namespace JaldeMex
{
    /// <summary>
    /// The brand colours shared by the SE controls. SELabel and others compare the parent colour
    /// against these exact values, so each one is a single fixed instance.
    /// </summary>
    public static class ZallanexColors
    {
        public static readonly Color SEGreen = Color.FromArgb(0, 155, 62);
        public static readonly Color SEGreenLevel2 = Color.FromArgb(79, 166, 0);
        public static readonly Color SEGreenLevel3 = Color.FromArgb(0, 106, 58);
        public static readonly Color SEDaskGrey = Color.FromArgb(98, 100, 105);
        public static readonly Color SEMediumGrey = Color.FromArgb(157, 158, 162);
        public static readonly Color SEUltraLightGrey = Color.FromArgb(242, 242, 242);
        public static readonly Color SEFushiaRed = Color.FromArgb(220, 0, 80);
        public static readonly Color SEText = Color.FromArgb(51, 51, 51);
        /// <summary>
        /// Color.White is a named known colour, so Color equality tells it apart from FromArgb(255,
        /// 255, 255) despite equal channels.
        /// </summary>
        public static readonly Color SEBackGround = Color.White;
        public static readonly Color SEControlBackColor = Color.FromArgb(250, 250, 250);
        public static readonly Color SEOptionBackGround = Color.FromArgb(230, 230, 230);
        public static readonly Color SEOptionText = Color.FromArgb(64, 64, 64);
        public static readonly Color SEError = Color.FromArgb(255, 200, 200);
        public static readonly Color SEErrorText = Color.White;
        public static readonly Color SEInformation = Color.FromArgb(0, 90, 160);
        /// <summary>
        /// Same channels as SEGreen, and both come from FromArgb, so Color equality treats them as
        /// one colour: a comparison against either matches the other.
        /// </summary>
        public static readonly Color SEMenuBackColor = Color.FromArgb(0, 155, 62);
        public static readonly Color SEMenuText = Color.White;
    }
}
