using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Bellero.Core.UndoRedo
{
    /// <summary>A change of property values that an editor asks to make undoable.</summary>
    public abstract class ApplyPatchParamsBase
    {
        protected ApplyPatchParamsBase(IList<PropertyObject> objects, string propertyFullName)
        {
            Objects = objects ?? throw new ArgumentNullException(nameof(objects));
            PropertyFullName = propertyFullName ?? throw new ArgumentNullException(nameof(propertyFullName));
        }

        /// <summary>The objects whose property changes.</summary>
        public IList<PropertyObject> Objects { get; }

        public string PropertyFullName { get; }
    }

    /// <summary>The list property <see cref="ApplyPatchParamsBase.PropertyFullName"/> of the objects grows or shrinks from <see cref="OldCount"/> to <see cref="NewCount"/> elements.</summary>
    public class ApplyListCountPatchParams : ApplyPatchParamsBase
    {
        public ApplyListCountPatchParams(IList<PropertyObject> objects, string propertyFullName, int oldCount, int newCount)
            : base(objects, propertyFullName)
        {
            OldCount = oldCount;
            NewCount = newCount;
        }

        public int OldCount { get; }

        public int NewCount { get; }

        /// <summary>Further property changes that go with the count change, applied to every object when the change is made or redone.</summary>
        public IList<Domain.Core.Common.PatchOperation> AdditionalPatches { get; set; }
    }

    /// <summary>The element at <see cref="Index"/> of the list property <see cref="ApplyPatchParamsBase.PropertyFullName"/> of the objects is removed.</summary>
    public class RemoveListItemPatchParams : ApplyPatchParamsBase
    {
        public RemoveListItemPatchParams(IList<PropertyObject> objects, string propertyFullName, int index)
            : base(objects, propertyFullName)
        {
            Index = index;
        }

        public int Index { get; }
    }

    /// <summary>The objects whose property <see cref="PropertyFullName"/> takes new values, one value per object.</summary>
    public class ApplyPatchParams : ApplyPatchParamsBase
    {
        private readonly IDictionary<Guid, object> _values;

        public ApplyPatchParams(IList<PropertyObject> objects, string propertyFullName, IDictionary<Guid, object> values)
            : base(objects, propertyFullName)
        {
            _values = values ?? throw new ArgumentNullException(nameof(values));
            foreach (var propertyObject in objects)
            {
                UndoRedoValueSet.OldValues.SetValue(propertyObject.UniqueId, propertyObject.GetValue(propertyFullName));
                UndoRedoValueSet.NewValues.SetValue(propertyObject.UniqueId, _values.TryGetValue(propertyObject.UniqueId, out var value) ? value : null);
            }
        }

        /// <summary>The new value for the object with <paramref name="uniqueId"/>.</summary>
        /// <summary>The edit that sets <paramref name="propertyFullName"/> of every one of <paramref name="objects"/> to <paramref name="value"/>.</summary>
        public static ApplyPatchParams Create(IList<PropertyObject> objects, string propertyFullName, object value) =>
            new ApplyPatchParams(objects, propertyFullName, (objects ?? throw new ArgumentNullException(nameof(objects))).ToDictionary(o => o.UniqueId, o => value));

        public object GetValue(Guid uniqueId) =>
            _values.TryGetValue(uniqueId, out var value) ? value : throw new KeyNotFoundException($"No value is given for {uniqueId}.");

        /// <summary>The values before the edit (each object's property as it was when the edit was asked for) and the new ones, by object id.</summary>
        public TabManagement.UndoRedoValueSet UndoRedoValueSet { get; } = new TabManagement.UndoRedoValueSet();
    }
}
