/*
 * Describes attachment points as value records with field-wise equality and keeps them in a
 * collection that can be frozen against change. Every add, insert, set, remove and clear on the
 * collection passes through the overridden Collection<T> hooks. Each hook calls CheckReadOnly
 * first, so a read-only instance throws InvalidOperationException on any mutation. The shared
 * Empty instance is read-only from the start, and TryGetPointIndex does a linear search by
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public struct AttachablePoint : IEquatable<AttachablePoint>
    {
        public AttachPointAlignment Alignment { get; set; }

        public double Margin { get; set; }

        public bool Inward { get; set; }

        /// <summary>
        /// Goes through static object.Equals, which boxes both points and reaches
        /// Equals(AttachablePoint) through the Equals(object) override.
        /// </summary>
        public static bool operator ==(AttachablePoint point1, AttachablePoint point2)
        {
            return Equals(point1, point2);
        }

        public static bool operator !=(AttachablePoint point1, AttachablePoint point2)
        {
            return !(point1 == point2);
        }

        public bool Equals(AttachablePoint other)
        {
            // Margin uses double.Equals rather than ==, so two points whose Margin is NaN still
            // compare equal, which matches how HashCode.Combine treats them.
            return Alignment == other.Alignment && Inward == other.Inward && Margin.Equals(other.Margin);
        }

        public override bool Equals(object obj)
        {
            return obj is AttachablePoint p && Equals(p);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Alignment, Margin, Inward);
        }
    }

    public class AttachablePointCollection : Collection<AttachablePoint>
    {
        /// <summary>
        /// Every caller shares this one instance, so it is read-only: adding to it throws instead
        /// of changing what other users see.
        /// </summary>
        public static readonly AttachablePointCollection Empty = CreateEmpty();

        private bool _readonly;

        private static AttachablePointCollection CreateEmpty()
        {
            return new AttachablePointCollection { _readonly = true };
        }

        public AttachablePointCollection()
        {
        }

        protected override void ClearItems()
        {
            CheckReadOnly();
            base.ClearItems();
        }

        protected override void InsertItem(int index, AttachablePoint item)
        {
            CheckReadOnly();
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            CheckReadOnly();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, AttachablePoint item)
        {
            CheckReadOnly();
            base.SetItem(index, item);
        }

        private void CheckReadOnly()
        {
            if (_readonly)
            {
                throw new InvalidOperationException("Collection is read-only.");
            }
        }

        public AttachablePointCollection(IEnumerable<AttachablePoint> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }
            foreach (var item in points)
            {
                Add(item);
            }
        }

        public AttachablePointCollection(IEnumerable<AttachablePoint> points, bool readOnly)
            : this(points)
        {
            // The chained constructor fills the list while _readonly is still false, and the flag
            // is set only afterwards; otherwise its own Add calls would throw.
            _readonly = readOnly;
        }

        /// <summary>
        /// Returns the index of the first point the predicate accepts, or -1 when none does,
        /// including on an empty collection.
        /// </summary>
        public int TryGetPointIndex(Func<AttachablePoint, bool> predicate)
        {
            for (int i = 0; i < Count; i++)
            {
                if (predicate(this[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
