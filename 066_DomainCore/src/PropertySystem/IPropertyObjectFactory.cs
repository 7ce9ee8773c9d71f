using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>Creates new project objects with the default values of their properties.</summary>
    public interface IPropertyObjectFactory
    {
        /// <summary>A new object of kind <paramref name="type"/> (of the variant <paramref name="subType"/> when the kind has variants).</summary>
        PropertyObject CreatePropertyObject(ObjectType type, string subType = null);
    }
}
