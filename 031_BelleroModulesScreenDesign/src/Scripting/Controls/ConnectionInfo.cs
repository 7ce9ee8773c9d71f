/*
 * An immutable description of one connection. It runs from a point, optionally inside a named
 * part, to a point and part of a target element identified by an arbitrary id object. Negative
 * point indexes are rejected at construction.
 */
using System;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class ConnectionInfo
    {
        public ConnectionInfo(object targetElementId, int pointIndex, int targetPointIndex, string partName, string targetPartName)
        {
            if (pointIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(pointIndex));
            }
            if (targetPointIndex < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(targetPointIndex));
            }
            TargetElementId = targetElementId;
            PointIndex = pointIndex;
            TargetPointIndex = targetPointIndex;
            PartName = partName;
            TargetPartName = targetPartName;
        }

        public object TargetElementId { get; }

        public string PartName { get; }

        public string TargetPartName { get; }

        public int PointIndex { get; }

        public int TargetPointIndex { get; }

        internal bool HasSameTarget(object targetElementId, int targetPointIndex, string targetPartName)
        {
            // The target id is compared with static object.Equals, so boxed value ids such as two
            // ints of 5 match by value, and two null ids also match.
            return TargetPointIndex == targetPointIndex 
                   && Utils.EqualOrEmpty(targetPartName, TargetPartName)
                   && Equals(TargetElementId, targetElementId);
        }
    }
}
