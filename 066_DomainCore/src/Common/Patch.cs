using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Shared.Helpers;

namespace Domain.Core.Common
{
    /// <summary>Replacements of property values of one object of type <typeparamref name="T"/>.</summary>
    public interface IPatch<in T> where T : class
    {
        Guid ObjectId { get; }

        /// <summary>Sets <paramref name="propertyFullName"/> to <paramref name="value"/> when the patch is applied.</summary>
        IPatch<T> Replace(string propertyFullName, object value);

        /// <summary>Applies the replacements, in the order they were given, to <paramref name="target"/>.</summary>
        void ApplyTo(T target);

        /// <summary>The replacements (property full name and value), in the order they were given.</summary>
        IReadOnlyList<KeyValuePair<string, object>> Replacements { get; }

        /// <summary>Removes elements of a list property when the patch is applied, after the replacements: "Range.2-1" removes one element from index 2.</summary>
        IPatch<T> Remove(string listPropertyFullNameWithRange);

        /// <summary>Inserts elements into a list property when the patch is applied, before the replacements: "Range.2-1" inserts one element at index 2.</summary>
        IPatch<T> Add(string listPropertyFullNameWithRange, PropertyCopyOption copyOption);

        /// <summary>The patch's steps in the order they are applied: additions, replacements, removals.</summary>
        IReadOnlyList<PatchOperation> Operations { get; }

        /// <summary>Adds <paramref name="operation"/> to the patch as <see cref="Replace"/>, <see cref="Add"/> or <see cref="Remove"/> would.</summary>
        void AddOperation(PatchOperation operation);
    }

    /// <summary>
    /// How the elements a patch adds to a list are made: <see cref="None"/> puts the element type's default value (the
    /// patch's replacements fill the slot); <see cref="NewProperty"/> and <see cref="Deep"/> put a new element of the
    /// list's element type, shared with no other value.
    /// </summary>
    public enum PropertyCopyOption
    {
        None,
        NewProperty,
        Deep
    }

    public interface IPatchFactory
    {
        IPatch<T> CreatePatch<T>(Guid objectId) where T : class;
    }

    /// <summary>A patch as a list of property replacements.</summary>
    public sealed class Patch<T> : IPatch<T> where T : class
    {
        private readonly List<KeyValuePair<string, object>> _replacements = new List<KeyValuePair<string, object>>();

        public Patch(Guid objectId)
        {
            ObjectId = objectId;
        }

        public Guid ObjectId { get; }

        public IReadOnlyList<KeyValuePair<string, object>> Replacements => _replacements;

        public IPatch<T> Replace(string propertyFullName, object value)
        {
            _replacements.Add(new KeyValuePair<string, object>(propertyFullName ?? throw new ArgumentNullException(nameof(propertyFullName)), value));
            return this;
        }

        public void ApplyTo(T target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            foreach (var addition in _additions)
            {
                var separator = addition.Key.LastIndexOf('.');
                var range = addition.Key.Substring(separator + 1).Split('-');
                var list = PropertyPath.GetValue(target, addition.Key.Substring(0, separator)) as System.Collections.IList
                    ?? throw new InvalidOperationException($"'{addition.Key}' names no list.");
                var elementType = list.GetType().GetInterfaces().Concat(new[] { list.GetType() })
                    .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0] ?? typeof(object);
                for (var count = int.Parse(range[1], System.Globalization.CultureInfo.InvariantCulture); count > 0; count--)
                {
                    list.Insert(int.Parse(range[0], System.Globalization.CultureInfo.InvariantCulture), NewElement(elementType, addition.Value));
                }
            }

            foreach (var replacement in _replacements)
            {
                PropertyPath.SetValue(target, replacement.Key, replacement.Value);
            }

            foreach (var removal in _removals)
            {
                var separator = removal.LastIndexOf('.');
                var range = removal.Substring(separator + 1).Split('-');
                var list = PropertyPath.GetValue(target, removal.Substring(0, separator)) as System.Collections.IList
                    ?? throw new InvalidOperationException($"'{removal}' names no list.");
                for (var count = int.Parse(range[1], System.Globalization.CultureInfo.InvariantCulture); count > 0; count--)
                {
                    list.RemoveAt(int.Parse(range[0], System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        private readonly List<string> _removals = new List<string>();

        public IPatch<T> Remove(string listPropertyFullNameWithRange)
        {
            _removals.Add(listPropertyFullNameWithRange ?? throw new ArgumentNullException(nameof(listPropertyFullNameWithRange)));
            return this;
        }

        private readonly List<KeyValuePair<string, PropertyCopyOption>> _additions = new List<KeyValuePair<string, PropertyCopyOption>>();

        public IPatch<T> Add(string listPropertyFullNameWithRange, PropertyCopyOption copyOption)
        {
            _additions.Add(new KeyValuePair<string, PropertyCopyOption>(listPropertyFullNameWithRange ?? throw new ArgumentNullException(nameof(listPropertyFullNameWithRange)), copyOption));
            return this;
        }

        private static object NewElement(Type elementType, PropertyCopyOption copyOption)
        {
            if (copyOption == PropertyCopyOption.None)
            {
                return elementType.IsValueType ? Activator.CreateInstance(elementType) : null;
            }

            return elementType == typeof(string) ? string.Empty : Activator.CreateInstance(elementType);
        }

        public IReadOnlyList<PatchOperation> Operations =>
            _additions.Select(a => new PatchOperation(PatchOperationType.Add, a.Key, a.Value))
                .Concat(_replacements.Select(r => new PatchOperation(PatchOperationType.Set, r.Key, r.Value)))
                .Concat(_removals.Select(r => new PatchOperation(PatchOperationType.Remove, r, null)))
                .ToList();

        public void AddOperation(PatchOperation operation)
        {
            switch ((operation ?? throw new ArgumentNullException(nameof(operation))).Type)
            {
                case PatchOperationType.Set:
                    Replace(operation.Path, operation.Value);
                    break;
                case PatchOperationType.Add:
                    Add(operation.Path, operation.Value is PropertyCopyOption copyOption ? copyOption : PropertyCopyOption.None);
                    break;
                default:
                    Remove(operation.Path);
                    break;
            }
        }
    }

    public sealed class PatchFactory : IPatchFactory
    {
        public IPatch<T> CreatePatch<T>(Guid objectId) where T : class => new Patch<T>(objectId);
    }

    /// <summary>Writes a property by its dotted full name ("Alarm.Limit.High").</summary>
    internal static class PropertyPath
    {
        public static void SetValue(object target, string propertyFullName, object value)
        {
            if (!(value is Domain.Core.PropertySystem.UnsetValue) && target is Domain.Core.PropertySystem.PropertyObject definedValues && definedValues.SetDefinedValue(propertyFullName, value))
            {
                return;
            }

            var names = Split(propertyFullName);
            var owner = target;
            for (var i = 0; i < names.Length - 1; i++)
            {
                owner = Step(owner, names[i])
                    ?? throw new InvalidOperationException($"'{names[i]}' of '{propertyFullName}' is null.");
            }

            if (value is Domain.Core.PropertySystem.UnsetValue)
            {
                value = GetDefaultValue(target, propertyFullName);
            }

            if (owner is System.Collections.IList list && int.TryParse(names[names.Length - 1], out var index))
            {
                list[index] = value;
                return;
            }

            if (names.Length == 1 && owner is Domain.Core.PropertySystem.PropertyObject propertyObject && propertyObject.SetDefinedValue(names[0], value))
            {
                return;
            }

            ClrPropertyAccessor.CreateAccessor(owner.GetType()).SetValue(owner, names[names.Length - 1], value, true);
        }

        /// <summary>
        /// The value the property <paramref name="propertyFullName"/> holds on a new object of <paramref name="target"/>'s kind,
        /// else (a list element the new object lacks) on a new object of the property's owner's kind, else its type's default.
        /// </summary>
        public static object GetDefaultValue(object target, string propertyFullName)
        {
            var names = Split(propertyFullName);
            var owner = target;
            object newOwner = New(target.GetType());
            for (var i = 0; i < names.Length - 1; i++)
            {
                owner = owner == null ? null : Step(owner, names[i]);
                newOwner = newOwner == null ? null : Step(newOwner, names[i]);
            }

            newOwner = newOwner ?? (owner == null ? null : New(owner.GetType()));
            var name = names[names.Length - 1];
            if (newOwner is System.Collections.IList newList && int.TryParse(name, out var index))
            {
                return index < newList.Count ? newList[index] : null;
            }

            if (newOwner != null)
            {
                return ClrPropertyAccessor.CreateAccessor(newOwner.GetType()).GetValue(newOwner, name, true);
            }

            var type = owner?.GetType().GetProperty(name)?.PropertyType;
            return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private static object New(Type type) => type.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(type);

        /// <summary>The member <paramref name="name"/> of <paramref name="owner"/>; the element at that index of a list.</summary>
        private static object Step(object owner, string name) =>
            owner is System.Collections.IList list && int.TryParse(name, out var index)
                ? (index < list.Count ? list[index] : null)
                : ClrPropertyAccessor.CreateAccessor(owner.GetType()).GetValue(owner, name, true);

        /// <summary>The value of the property <paramref name="propertyFullName"/> of <paramref name="target"/>.</summary>
        public static object GetValue(object target, string propertyFullName)
        {
            var owner = target;
            foreach (var name in Split(propertyFullName))
            {
                owner = owner == null ? null : Step(owner, name);
            }

            return owner;
        }

        private static string[] Split(string propertyFullName)
        {
            if (string.IsNullOrEmpty(propertyFullName))
            {
                throw new ArgumentException("A property name is needed.", nameof(propertyFullName));
            }

            return propertyFullName.Split('.');
        }
    }
}
