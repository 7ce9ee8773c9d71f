using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Value interface defines a Property value that knows it's type and can serialize itself.
    /// </summary>
    public interface IPropertyValue : IDictionarySerializer
    {
        IEnumerable<IProperty> Children { get; }

        void Add(IProperty item);

        IPropertyValue Clone();
    }
}
