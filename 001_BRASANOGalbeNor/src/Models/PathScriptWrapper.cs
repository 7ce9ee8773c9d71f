/*
 * Converts script-side point data into the integer array the base path parser reads, and returns
 * the parsed path as a flat x, y array.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BRASANO.GalbeNor.Models
{
    public class PathScriptWrapper : PathPrimitive
    {
        /// <summary>
        /// Passes the view-box size with isTransform false, so the points come back unscaled,
        /// though the shown geometry is still replaced by a rescaled copy. Convert.ToInt32 rounds
        /// halves to even, so 2.5 becomes 2.
        /// </summary>
        public int[] GetDataPoints()
        {
            var points = GetPoints(Width, Height, false);
            var datas = new List<int>();
            foreach (var point in points)
            {
                datas.Add(Convert.ToInt32(point.X));
                datas.Add(Convert.ToInt32(point.Y));
            }
            return datas.ToArray();
        }

        public PathScriptWrapper(object data, string commands, int moveDx = 0, int moveDy = 0)
            : base(extractIntArray(data), commands, moveDx, moveDy)
        {
        }

        /// <summary>
        /// Tries the two point-value types first; anything else goes through Wrap, is read as a
        /// script table, and has each entry converted to int.
        /// </summary>
        private static int[] extractIntArray(object data)
        {
            if (data is IPointsValue) return extractIntArray((IPointsValue)data);
            // Returns the pipe value's own array rather than a copy.
            if (data is IPipePointsValue) return ((IPipePointsValue)data).Points;
            return extractIntArray(data.Wrap());
        }

        private static int[] extractIntArray(IScriptTable data)
        {
            return data.ToList().Select(x => NeoLuaHelper.ToInt(x.ToValue())).ToArray();
        }

        private static int[] extractIntArray(IPointsValue data)
        {
            var values = new int[data.Count];
            var counter = 0;
            foreach (var point in data.Points)
                values[counter++] = point;
            return values;
        }
    }
}
