namespace Domain.Core.PropertySystem
{
    /// <summary>A property of a project object as the property system describes it.</summary>
    public interface IProperty
    {
        string Name { get; }

        /// <summary>The name of the property's type.</summary>
        string Type { get; }

        /// <summary>The dotted name of the property from its object ("Addressing.AddressBase").</summary>
        string FullName { get; }

        /// <summary>The property this one is a member or element of; null for a property of the object itself.</summary>
        IProperty Parent { get; }

        /// <summary>The object the property belongs to.</summary>
        PropertyObject ParentPropertyObject { get; }
    }
}
