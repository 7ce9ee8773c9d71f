/*
 * Models a pipe route as linked point nodes: each node has Next and Previous neighbours and an
 * optional Branch that forks off it. A node's position is built from three parts (core, moved,
 * offset) that are summed on each read of Left or Top. Clone copies a node together with
 * everything reachable forward through Next and Branch, and rewires the back links inside the
 * copy. The comparer judges nodes equal by those six position parts alone, ignoring all links.
 */
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    public class PipePointsElement : IPipePointsElement
    {
        public IPipePointsElement Branch { get; set; }

        public int CoreX { get; set; }

        public int CoreY { get; set; }

        public bool HasBranch => Branch != null;

        public bool HasNext => Next != null;

        public bool HasPrevious => Previous != null;

        /// <summary>
        /// Recomputed on every read; for example, CoreX 10, MovedX 2.5 and OffsetX 1 give
        /// NeoLuaHelper.ToInt(13.5).
        /// </summary>
        public int Left => NeoLuaHelper.ToInt(CoreX + MovedX + OffsetX);

        public double MovedX { get; set; }

        public double MovedY { get; set; }

        public IPipePointsElement Next { get; set; }

        public double OffsetX { get; set; }

        public double OffsetY { get; set; }

        public IPipePointsElement Previous { get; set; }

        public int Top => NeoLuaHelper.ToInt(CoreY + MovedY + OffsetY);

        /// <summary>
        /// Recurses down Next and Branch, so its depth grows with chain length; the root copy keeps
        /// Previous null, so cloning a middle node yields a chain detached from its predecessors.
        /// </summary>
        public IPipePointsElement Clone()
        {
            var clone = new PipePointsElement();
            clone.CoreX = CoreX;
            clone.CoreY = CoreY;
            clone.MovedX = MovedX;
            clone.MovedY = MovedY;
            clone.OffsetX = OffsetX;
            clone.OffsetY = OffsetY;
            clone.Next = Next?.Clone();
            // Points the copied successor back at this copy; without it, the copy's Previous would
            // stay null, because the recursive Clone never sets it.
            if (clone.Next != null) clone.Next.Previous = clone;
            clone.Branch = Branch?.Clone();
            // A branch head's Previous is the node it forks from, the same link a Next node gets.
            if (clone.Branch != null) clone.Branch.Previous = clone;
            return clone;
        }
    }

    public class PipePointsElementComparer : IEqualityComparer<IPipePointsElement>
    {
        /// <summary>
        /// Compares only the six position components; Next, Previous and Branch are not looked at,
        /// so nodes in different chains can be equal.
        /// </summary>
        public bool Equals(IPipePointsElement x, IPipePointsElement y)
        {
            if (x != null && y != null)
            {
                if (x.CoreX.Equals(y.CoreX))
                {
                    if (x.CoreY.Equals(y.CoreY))
                    {
                        if (x.MovedX.Equals(y.MovedX))
                        {
                            if (x.MovedY.Equals(y.MovedY))
                            {
                                if (x.OffsetX.Equals(y.OffsetX))
                                {
                                    if (x.OffsetY.Equals(y.OffsetY))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            }

            return false;
        }

        public int GetHashCode(IPipePointsElement obj)
        {
            if (obj == null) return 0;
            // Mixes the same six fields that Equals compares, so equal nodes hash alike; unchecked
            // lets the multiply-by-31 overflow wrap instead of throwing.
            unchecked
            {
                int hash = obj.CoreX.GetHashCode();
                hash = hash * 31 + obj.CoreY.GetHashCode();
                hash = hash * 31 + obj.MovedX.GetHashCode();
                hash = hash * 31 + obj.MovedY.GetHashCode();
                hash = hash * 31 + obj.OffsetX.GetHashCode();
                hash = hash * 31 + obj.OffsetY.GetHashCode();
                return hash;
            }
        }
    }
}
