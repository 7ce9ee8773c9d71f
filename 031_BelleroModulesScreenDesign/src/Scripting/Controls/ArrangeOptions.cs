/*
 * Holds arrange settings fixed at construction (sides to include, z-index reset, optional snap
 * point) plus a completion callback that stays settable afterwards.
 */
using System;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class ArrangeOptions
    {
        /// <summary>
        /// One shared instance with Side.All, no z-index reset and no snap point.
        /// </summary>
        public static readonly ArrangeOptions Default = new ArrangeOptions(Side.All, false, null);

        public ArrangeOptions(Side sidesToInclude, bool resetZIndex, Point? positionToSnap)
        {
            SidesToInclude = sidesToInclude;
            ResetZIndex = resetZIndex;
            PositionToSnap = positionToSnap;
            CompletedCallback = null;
        }
        public Side SidesToInclude { get; }
        public bool ResetZIndex { get; }
        public Point? PositionToSnap { get; }
        public Action CompletedCallback { get; set; }
    }
}
