using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.Core.TabManagement
{
    /// <summary>The values of one property of several objects, one value per object id, as an undo or redo step sets them.</summary>
    public class UndoRedoValueCollection : IEnumerable<object>
    {
        private readonly Dictionary<Guid, object> _values = new Dictionary<Guid, object>();

        /// <summary>The value for the object with <paramref name="uniqueId"/>; null when the collection holds none for it.</summary>
        public object GetValue(Guid uniqueId) => _values.TryGetValue(uniqueId, out var value) ? value : null;

        public void SetValue(Guid uniqueId, object value) => _values[uniqueId] = value;

        public IEnumerator<object> GetEnumerator() => _values.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The values a property edit changes: those before it (undo) and those it sets (redo).</summary>
    public class UndoRedoValueSet
    {
        public UndoRedoValueCollection OldValues { get; } = new UndoRedoValueCollection();

        public UndoRedoValueCollection NewValues { get; } = new UndoRedoValueCollection();
    }
}
