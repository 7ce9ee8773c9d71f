using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>Creates a new project object of a kind, with its default values, as the editors add it.</summary>
    public interface IPropertyObjectFactory
    {
        /// <summary>A new object of <paramref name="objectType"/> (of <paramref name="subType"/> where the kind has variants).</summary>
        PropertyObject CreatePropertyObject(ObjectType objectType, string subType = null, object parameter = null, object context = null);
    }
}
