/*
 * Records what one undo or redo step writes back into a single element, which is found by its Guid
 * when the step is applied. ApplyData rejects a null element and hands off to each subclass's
 * OnApplyData, which writes its stored values and reports the element properties it set. Two
 * records are equal only when they have the same concrete type, the same ElementId and equal
 * subclass values, so an undo collection and a redo collection can be compared item by item.
 * PositionUndoRedoData copies position, size and angle from an element when it is built, while
 * RotateUndoRedoData holds only the angle it is given.
 */
using System;
using System.Collections.Generic;
using BelleRo.ScreenDesigner.Core.Contracts;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// What one undo or redo step writes back into one element of the canvas (its position, order,
    /// angle, ...). Two records are equal when they write the same values into the same element.
    /// </summary>
    public abstract class UndoRedoData
    {
        protected UndoRedoData(Guid elementId)
        {
            ElementId = elementId;
        }

        public Guid ElementId { get; }

        /// <summary>The full names of the model properties the record writes.</summary>
        public abstract IList<string> GetAffectedPropertyNames();

        /// <summary>Writes the record into <paramref name="element"/>.</summary>
        public void ApplyData(IElement element, out ICollection<string> changedProperties)
        {
            // The null check sits here so that no override of OnApplyData has to repeat it.
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            OnApplyData(element, out changedProperties);
        }

        protected abstract void OnApplyData(IElement element, out ICollection<string> changedProperties);

        /// <summary>
        /// Called only from Equals(object) after the type and ElementId have matched, so overrides
        /// compare only their own fields.
        /// </summary>
        protected abstract bool Equals(UndoRedoData other);

        protected abstract int GetHashCodeInternal();

        /// <summary>
        /// The exact runtime type must match, so a position record and a rotate record with the
        /// same angle are never equal.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is UndoRedoData other && other.GetType() == GetType() && other.ElementId == ElementId && Equals(other);

        public override int GetHashCode() => ElementId.GetHashCode() ^ GetHashCodeInternal();
    }

    /// <summary>The records of one undo or redo step, applied in their order.</summary>
    public class UndoRedoDataCollection : List<UndoRedoData>
    {
        public UndoRedoDataCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// The capacity only pre-sizes the list, and the items keep their order.
        /// </summary>
        public UndoRedoDataCollection(int capacity, IEnumerable<UndoRedoData> items)
            : base(capacity)
        {
            AddRange(items);
        }
    }

    /// <summary>Left, Top, Width, Height and Angle of an element as a drag or resize found them.</summary>
    public class PositionUndoRedoData : UndoRedoData
    {
        /// <summary>
        /// These are model paths such as "Location.Left", while OnApplyData reports element
        /// property names such as Left. All instances share this read-only list.
        /// </summary>
        private static readonly IList<string> AffectedProperties =
            Array.AsReadOnly(new[] { "Location.Left", "Location.Top", "Width", "Height", "Angle" });

        private readonly int? _left;
        private readonly int? _top;
        private readonly int? _width;
        private readonly int? _height;
        private readonly int _angle;

        /// <summary>
        /// The throw expression sits in the base-call argument because the null check has to run
        /// before the base constructor reads Id.
        /// </summary>
        public PositionUndoRedoData(IElement element)
            : base((element ?? throw new ArgumentNullException(nameof(element))).Id)
        {
            _left = element.Left;
            _top = element.Top;
            _width = element.Width;
            _height = element.Height;
            _angle = element.Angle;
        }

        public override IList<string> GetAffectedPropertyNames() => AffectedProperties;

        protected override void OnApplyData(IElement element, out ICollection<string> changedProperties)
        {
            // The nullable values are written back as captured, so a null is restored as a null.
            element.Left = _left;
            element.Top = _top;
            element.Width = _width;
            element.Height = _height;
            element.Angle = _angle;
            changedProperties = new[] { nameof(IElement.Left), nameof(IElement.Top), nameof(IElement.Width), nameof(IElement.Height), nameof(IElement.Angle) };
        }

        protected override bool Equals(UndoRedoData other) =>
            other is PositionUndoRedoData data && data._left == _left && data._top == _top &&
            data._width == _width && data._height == _height && data._angle == _angle;

        /// <summary>
        /// A null counts as 0. For example, left 10, top 20, width null, height 5 and angle 0 give
        /// 10 ^ 5120 ^ 0 ^ 83886080 ^ 0 = 83891210. A null and a 0 hash the same, but Equals still
        /// tells them apart.
        /// </summary>
        protected override int GetHashCodeInternal() => (_left ?? 0) ^ ((_top ?? 0) << 8) ^ ((_width ?? 0) << 16) ^ ((_height ?? 0) << 24) ^ _angle;
    }

    /// <summary>The angle of an element.</summary>
    public class RotateUndoRedoData : UndoRedoData
    {
        private static readonly IList<string> AffectedProperties = Array.AsReadOnly(new[] { nameof(IElement.Angle) });

        private readonly int _angle;

        /// <summary>
        /// The angle is taken as given, not read from an element.
        /// </summary>
        public RotateUndoRedoData(Guid elementId, int angle)
            : base(elementId)
        {
            _angle = angle;
        }

        public override IList<string> GetAffectedPropertyNames() => AffectedProperties;

        protected override void OnApplyData(IElement element, out ICollection<string> changedProperties)
        {
            element.Angle = _angle;
            changedProperties = new[] { nameof(IElement.Angle) };
        }

        protected override bool Equals(UndoRedoData other) => other is RotateUndoRedoData data && data._angle == _angle;

        protected override int GetHashCodeInternal() => _angle;
    }
}
