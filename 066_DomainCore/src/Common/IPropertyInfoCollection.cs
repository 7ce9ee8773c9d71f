namespace Domain.Core.Common
{
    /// <summary>The property values of one object by their dotted full names, handed to a service in place of the stored object's.</summary>
    public interface IPropertyInfoCollection
    {
        /// <summary>The value of the property <paramref name="propertyFullName"/>; null when the object has no such property.</summary>
        object GetValue(string propertyFullName);
    }
}
