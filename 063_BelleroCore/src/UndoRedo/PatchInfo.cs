/*
 * Records property changes of objects as pairs of old and new values and turns them into patches
 * for a redo or an undo. PatchPropertyInfo.Create reads the old value at once by walking the
 * dotted name through the model, and PatchInfo.Create ties the changes to the model's type,
 * subtype and id. ConvertToPatches builds one patch per PatchInfo from its id and replaces every
 * recorded property with either the new or the old value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Shared.Helpers;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.UndoRedo
{
    /// <summary>The property a patch changes, by its full (dotted) name.</summary>
    public class PatchedProperty
    {
        public PatchedProperty(string propertyFullName)
        {
            PropertyFullName = propertyFullName ?? throw new ArgumentNullException(nameof(propertyFullName));
        }

        public string PropertyFullName { get; }
    }

    /// <summary>One property change of a patch: the value before and the value after.</summary>
    public class PatchPropertyInfo
    {
        public PatchPropertyInfo(PatchedProperty propertyInfo, object oldValue, object newValue)
        {
            PropertyInfo = propertyInfo ?? throw new ArgumentNullException(nameof(propertyInfo));
            OldValue = oldValue;
            NewValue = newValue;
        }

        public PatchedProperty PropertyInfo { get; }

        public object OldValue { get; }

        public object NewValue { get; }

        /// <summary>The change of <paramref name="propertyFullName"/> of <paramref name="model"/> from its current value to <paramref name="newValue"/>.</summary>
        public static PatchPropertyInfo Create(PropertyObject model, string propertyFullName, object newValue)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The old value is the model's current value, so this must run before the change is
            // applied; afterwards old and new would be the same.
            return new PatchPropertyInfo(new PatchedProperty(propertyFullName), GetPropertyValue(model, propertyFullName), newValue);
        }

        /// <summary>The current value of the property with the dotted full name ("Alarm.Limit.High").</summary>
        public static object GetPropertyValue(object target, string propertyFullName)
        {
            // An empty name throws instead of returning the target itself as the value.
            if (string.IsNullOrEmpty(propertyFullName))
            {
                throw new ArgumentException("A property name is needed.", nameof(propertyFullName));
            }

            var current = target;
            // Each segment is read from the result of the one before: for "Alarm.Limit.High" it
            // reads Alarm of the target, then Limit of that, then High of that.
            foreach (var name in propertyFullName.Split('.'))
            {
                // A null part of the path ends the walk with null rather than an exception: when
                // Alarm is null, the value of "Alarm.Limit.High" is null.
                if (current == null)
                {
                    return null;
                }

                // The accessor is made for the runtime type of the current value, so each segment
                // is looked up on the actual object, not on a declared type.
                current = ClrPropertyAccessor.CreateAccessor(current.GetType()).GetValue(current, name, true);
            }

            return current;
        }
    }

    /// <summary>The property changes of one object, enough to apply them again (redo) or take them back (undo).</summary>
    public class PatchInfo
    {
        public PatchInfo(ObjectInfo objectInfo, IEnumerable<PatchPropertyInfo> patchPropertyInfos)
        {
            ObjectInfo = objectInfo ?? throw new ArgumentNullException(nameof(objectInfo));
            // The sequence is copied into a new list here, so it is enumerated once and later
            // changes to the caller's collection do not alter the patch.
            PatchPropertyInfos = (patchPropertyInfos ?? throw new ArgumentNullException(nameof(patchPropertyInfos))).ToList();
        }

        public ObjectInfo ObjectInfo { get; }

        public IList<PatchPropertyInfo> PatchPropertyInfos { get; }

        public static PatchInfo Create(PropertyObject model, string propertyFullName, object newValue) =>
            Create(model, new[] { PatchPropertyInfo.Create(model, propertyFullName, newValue) });

        public static PatchInfo Create(PropertyObject model, IEnumerable<PatchPropertyInfo> patchPropertyInfos)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The UniqueId kept here is the id ConvertToPatches later hands to the patch factory.
            return new PatchInfo(new ObjectInfo(model.Type, model.SubType, model.UniqueId), patchPropertyInfos);
        }

        /// <summary>The patches that set the new values (a redo), or with <paramref name="reverse"/> the old ones (an undo).</summary>
        public static IList<IPatch<T>> ConvertToPatches<T>(IEnumerable<PatchInfo> patchInfos, IPatchFactory patchFactory, bool reverse = false) where T : class =>
            ConvertToPatches<T>(patchInfos, patchFactory, reverse ? (p => p.OldValue) : p => p.NewValue);

        private static IList<IPatch<T>> ConvertToPatches<T>(IEnumerable<PatchInfo> patchInfos, IPatchFactory patchFactory, Func<PatchPropertyInfo, object> value) where T : class
        {
            if (patchFactory == null)
            {
                throw new ArgumentNullException(nameof(patchFactory));
            }

            var patches = new List<IPatch<T>>();
            // Patches come out in the order of patchInfos; an empty input gives an empty list.
            foreach (var patchInfo in patchInfos)
            {
                var patch = patchFactory.CreatePatch<T>(patchInfo.ObjectInfo.UniqueId);
                foreach (var property in patchInfo.PatchPropertyInfos)
                {
                    // The selector chooses the side: for an undo a change from 5 to 8 writes 5,
                    // for a redo it writes 8.
                    patch.Replace(property.PropertyInfo.PropertyFullName, value(property));
                }

                patches.Add(patch);
            }

            return patches;
        }
    }

}
