using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Bellero.Core.UndoRedo
{
    /// <summary>A change of property values that an editor asks to make undoable.</summary>
    public abstract class ApplyPatchParamsBase
    {
    }

    /// <summary>The objects whose property <see cref="PropertyFullName"/> takes new values, one value per object.</summary>
    public class ApplyPatchParams : ApplyPatchParamsBase
    {
        private readonly IDictionary<Guid, object> _values;

        public ApplyPatchParams(IList<PropertyObject> objects, string propertyFullName, IDictionary<Guid, object> values)
        {
            Objects = objects ?? throw new ArgumentNullException(nameof(objects));
            PropertyFullName = propertyFullName ?? throw new ArgumentNullException(nameof(propertyFullName));
            _values = values ?? throw new ArgumentNullException(nameof(values));
        }

        public IList<PropertyObject> Objects { get; }

        public string PropertyFullName { get; }

        /// <summary>The new value for the object with <paramref name="uniqueId"/>.</summary>
        /// <summary>The edit that sets <paramref name="propertyFullName"/> of every one of <paramref name="objects"/> to <paramref name="value"/>.</summary>
        public static ApplyPatchParams Create(IList<PropertyObject> objects, string propertyFullName, object value) =>
            new ApplyPatchParams(objects, propertyFullName, (objects ?? throw new ArgumentNullException(nameof(objects))).ToDictionary(o => o.UniqueId, o => value));

        public object GetValue(Guid uniqueId) =>
            _values.TryGetValue(uniqueId, out var value) ? value : throw new KeyNotFoundException($"No value is given for {uniqueId}.");
    }
}
