using System.Collections.Generic;
using System.Linq;
using Bellero.Shared.Helpers;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject
    {
        /// <summary>The value of the property <paramref name="fullName"/> ("Addressing.AddressBase"); null when the object has no such property.</summary>
        public object GetValue(string fullName)
        {
            object owner = this;
            foreach (var name in fullName.Split('.'))
            {
                if (ReferenceEquals(owner, this) && EnumerateDefinedValues().Any(defined => defined.Name == name))
                {
                    owner = EnumerateDefinedValues().First(defined => defined.Name == name).Value;
                    continue;
                }

                if (owner is System.Collections.IList list && int.TryParse(name, out var index))
                {
                    owner = index < list.Count ? list[index] : null;
                    continue;
                }

                if (owner == null || owner.GetType().GetProperty(name) == null)
                {
                    return null;
                }

                owner = ClrPropertyAccessor.CreateAccessor(owner.GetType()).GetValue(owner, name, true);
            }

            return owner;
        }

        /// <summary>Whether the property <paramref name="fullName"/> holds a value of type <typeparamref name="T"/>.</summary>
        public bool TryGetValue<T>(string fullName, out T value) => PrimitiveValueConverter.TryConvert(GetValue(fullName), out value);

        public T GetValueOrDefault<T>(string fullName, T defaultValue = default) => TryGetValue<T>(fullName, out var value) ? value : defaultValue;

        /// <summary>
        /// The property <paramref name="fullName"/> of the object (a list as an <see cref="IListProperty"/>, an object of
        /// member properties as an <see cref="IStructProperty"/>); null when the object has no such property.
        /// </summary>
        public virtual IProperty GetProperty(string fullName)
        {
            var separator = fullName.LastIndexOf('.');
            var owner = separator < 0 ? this : GetValue(fullName.Substring(0, separator));
            var name = fullName.Substring(separator + 1);
            var type = owner is System.Collections.IList list && int.TryParse(name, out var index)
                ? (index < list.Count ? list[index]?.GetType() : null)
                : owner?.GetType().GetProperty(name)?.PropertyType;
            if (type == null)
            {
                return null;
            }

            var parent = separator < 0 ? null : GetProperty(fullName.Substring(0, separator));
            var value = GetValue(fullName);
            if (value is System.Collections.IList && !(value is string))
            {
                return new ListValuesProperty(name, type.Name, fullName, parent, this);
            }

            return IsMadeOfMembers(value)
                ? new MemberValuesProperty(name, type.Name, fullName, parent, this)
                : NewSingleValueProperty(name, type.Name, fullName, parent);
        }

        /// <summary>The bound properties of the object and of its children: each property's name with its binding.</summary>
        public IEnumerable<(string PropertyFullName, BindingValue BindingValue)> EnumerateAllBoundProperties()
        {
            foreach (var item in EnumerateSelfAndAllChildren())
            {
                foreach (var property in item.GetType().GetProperties())
                {
                    if (property.GetIndexParameters().Length == 0 && property.GetValue(item) is BindingValue binding)
                    {
                        yield return (property.Name, binding);
                    }
                }

                foreach (var defined in item.EnumerateDefinedValues())
                {
                    if (defined.Value is BindingValue binding)
                    {
                        yield return (defined.Name, binding);
                    }
                }
            }
        }

        /// <summary>The properties that the object's definition gives it beside its members (a script block's), with their values; none for most kinds.</summary>
        protected virtual IEnumerable<(string Name, object Value)> EnumerateDefinedValues() => Enumerable.Empty<(string, object)>();

        /// <summary>Sets the property <paramref name="name"/> that the object's definition gives it; false when it has no such property.</summary>
        protected virtual bool TrySetDefinedValue(string name, object value) => false;

        internal bool SetDefinedValue(string name, object value) => TrySetDefinedValue(name, value);
    }

    /// <summary>A property holding one value (no member properties, no list).</summary>
    public interface ISingleValueProperty : IProperty
    {
        object GetValue();
    }

    /// <summary>A property of one value, read when it is asked for.</summary>
    public sealed class SingleValueProperty : ISingleValueProperty, IDefaultValueSource
    {
        private readonly System.Func<object> _getValue;

        public SingleValueProperty(string name, string type, System.Func<object> getValue)
        {
            Name = name;
            Type = type;
            _getValue = getValue;
        }

        public string Name { get; }

        public string Type { get; }

        public object GetValue() => _getValue();

        public string FullName { get; internal set; }

        public IProperty Parent { get; internal set; }

        /// <summary>Reads the value the property holds on a new object of its kind; null when that is not known.</summary>
        internal System.Func<object> GetDefaultValue { get; set; }

        object IDefaultValueSource.GetDefaultValue() => GetDefaultValue != null ? GetDefaultValue() : throw new System.NotSupportedException($"The default of '{FullName}' is not known.");

        bool IDefaultValueSource.HasDefaultValue => GetDefaultValue != null;

        public PropertyObject ParentPropertyObject { get; internal set; }
    }

    /// <summary>A property made of named member properties (one frame of an equipment's frames, for instance).</summary>
    public interface IStructProperty : IProperty
    {
        /// <summary>The value of the member <paramref name="name"/>; null when there is none.</summary>
        object GetValue(string name);

        /// <summary>The number of members of the property.</summary>
        int Count { get; }
    }

    /// <summary>A property holding a list of properties (an equipment's frames, for instance).</summary>
    public interface IListProperty : IProperty, IEnumerable<IProperty>
    {
        int Count { get; }

        /// <summary>The number the list's first item is shown with (its definition's <see cref="PropertyDefinition.ListStartIndex"/>).</summary>
        int ListStartIndex { get; }
    }

    public static class StructPropertyExtensions
    {
        /// <summary>The value of the member <paramref name="name"/> as a <typeparamref name="T"/>; <paramref name="defaultValue"/> when it holds none.</summary>
        public static T GetValueOrDefault<T>(this IStructProperty property, string name, T defaultValue = default) =>
            PrimitiveValueConverter.TryConvert<T>(property.GetValue(name), out var value) ? value : defaultValue;

        /// <summary>The member <paramref name="name"/> of the property, its value read when it is asked for.</summary>
        public static IProperty GetProperty(this IStructProperty property, string name) =>
            new SingleValueProperty(name, property.GetValue(name)?.GetType().Name, () => property.GetValue(name))
            {
                FullName = property.FullName.AppendPropertyName(name),
                Parent = property,
                ParentPropertyObject = property.ParentPropertyObject
            };

        /// <summary>Whether the list's items are made of member properties (<see cref="IStructProperty"/>), not single values.</summary>
        public static bool IsStructList(this IListProperty property) => property.All(item => item is IStructProperty);
    }
}
