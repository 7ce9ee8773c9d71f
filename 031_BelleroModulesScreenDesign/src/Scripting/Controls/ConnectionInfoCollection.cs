/*
 * Keeps at most one connection per source point and part. A second insert for the same pair
 * throws, lookups return the first match, and part names are compared through Utils.EqualOrEmpty.
 */
using System;
using System.Linq;
using Domain.Core.Common;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class ConnectionInfoCollection: FreezableList<ConnectionInfo>
    {
        public bool HasConnection(int pointIndex, string partName)
        {
            return GetByPointIndex(pointIndex, partName) != null;
        }

        public ConnectionInfo GetByPointIndex(int pointIndex, string partName = null)
        {
            return this.FirstOrDefault(p => p.PointIndex == pointIndex && Utils.EqualOrEmpty(p.PartName, partName));
        }

        /// <summary>
        /// Removes only the first match and reports whether one was found.
        /// </summary>
        internal bool RemoveByPointIndex(int pointIndex, string partName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].PointIndex == pointIndex && Utils.EqualOrEmpty(this[i].PartName, partName))
                {
                    RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        protected override void InsertItem(int index, ConnectionInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // The duplicate check runs before insertion; null items are rejected first because the
            // check reads their fields.
            if (HasConnection(item.PointIndex, item.PartName))
            {
                throw new InvalidOperationException("Duplicate connection.");
            }
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, ConnectionInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            var existing = GetByPointIndex(item.PointIndex, item.PartName);
            // Replacing the entry that already holds this point and part is allowed. Setting index
            // 2 for point 1 passes when point 1's connection sits at index 2, but throws when it
            // sits at index 0.
            if (existing != null && !ReferenceEquals(existing, this[index]))
            {
                throw new InvalidOperationException("Duplicate connection.");
            }
            base.SetItem(index, item);
        }
    }
}
