using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>The value a patch writes to set a property back to its default (the value a new object of its kind holds).</summary>
    public sealed class UnsetValue
    {
        public static readonly UnsetValue Value = new UnsetValue();

        private UnsetValue()
        {
        }
    }

    /// <summary>A property that knows the value it holds on a new object of its kind.</summary>
    internal interface IDefaultValueSource
    {
        bool HasDefaultValue { get; }

        object GetDefaultValue();
    }

    public partial class PropertyObject
    {
        private SingleValueProperty NewSingleValueProperty(string name, string type, string fullName, IProperty parent) =>
            new SingleValueProperty(name, type, () => GetValue(fullName))
            {
                FullName = fullName,
                Parent = parent,
                GetDefaultValue = () => PropertyPath.GetDefaultValue(this, fullName),
                ParentPropertyObject = this
            };

        internal static IEnumerable<IProperty> EnumerateMemberProperties(IStructProperty property) =>
            property is MemberValuesProperty members
                ? members.EnumerateMembers()
                : throw new NotSupportedException($"The members of '{property?.FullName}' are not known.");

        /// <summary>A list property of an object, its elements read from the object when asked.</summary>
        private sealed class ListValuesProperty : IListProperty, IDefaultValueSource
        {
            private readonly PropertyObject _propertyObject;

            public ListValuesProperty(string name, string type, string fullName, IProperty parent, PropertyObject propertyObject)
            {
                Name = name;
                Type = type;
                FullName = fullName;
                Parent = parent;
                _propertyObject = propertyObject;
            }

            public string Name { get; }

            public string Type { get; }

            public string FullName { get; }

            public IProperty Parent { get; }

            public PropertyObject ParentPropertyObject => _propertyObject;

            public int Count => (_propertyObject.GetValue(FullName) as IList)?.Count ?? 0;

            /// <summary>The object holds no property definitions: its elements are named from 0.</summary>
            public int ListStartIndex => 0;

            public bool HasDefaultValue => true;

            public object GetDefaultValue() => PropertyPath.GetDefaultValue(_propertyObject, FullName);

            public IEnumerator<IProperty> GetEnumerator()
            {
                for (var i = 0; i < Count; i++)
                {
                    var elementFullName = FullName.AppendPropertyName(i);
                    var element = _propertyObject.GetValue(elementFullName);
                    var name = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    yield return IsMadeOfMembers(element)
                        ? new MemberValuesProperty(name, element.GetType().Name, elementFullName, this, _propertyObject)
                        : _propertyObject.NewSingleValueProperty(name, element?.GetType().Name, elementFullName, this);
                }
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    public static class PropertyDefaultExtensions
    {
        /// <summary>Whether the property holds the value it holds on a new object of its kind.</summary>
        public static bool IsDefault(this IProperty property) =>
            property is IDefaultValueSource source && source.HasDefaultValue && Equals(property.GetValue(), source.GetDefaultValue());

        /// <summary>Every member property of the property, a member's members right after it.</summary>
        public static IEnumerable<IProperty> EnumerateAllProperties(this IStructProperty property) => PropertyObject.EnumerateMemberProperties(property);

        /// <summary>Every element of the list, each followed by its member properties.</summary>
        public static IEnumerable<IProperty> EnumerateAllProperties(this IListProperty property) =>
            property.SelectMany(element => new[] { element }.Concat(element is IStructProperty members ? members.EnumerateAllProperties() : Enumerable.Empty<IProperty>()));

        /// <summary>The number of elements the list holds on a new object of its kind.</summary>
        public static int GetDefaultElementCount(this IListProperty property) =>
            property is IDefaultValueSource source
                ? (source.GetDefaultValue() as IList)?.Count ?? 0
                : throw new NotSupportedException($"The default of '{property?.FullName}' is not known.");
    }
}
