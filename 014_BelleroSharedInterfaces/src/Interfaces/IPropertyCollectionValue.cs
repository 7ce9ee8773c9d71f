using Bellero.SharedInterfaces.Events;
using System;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A property value that is itself a collection of named properties (a struct value).
    /// </summary>
    public interface IPropertyCollectionValue : IPropertyCollectionCore, IPropertyValue
    {
        /// <summary>
        /// Getter of the object that owns the value, resolved lazily.
        /// </summary>
        Func<IPropertyObject> GetPropertyObject { get; set; }

        IProperty this[int index] { get; }

        /// <summary>
        /// Errors of the contained properties, passed on to the owner.
        /// </summary>
        event EventHandler<ErrorIdentifierArgs> NotifyError;

        /// <summary>
        /// The contained property with that name, or null.
        /// </summary>
        object FindBy(string lookup);
    }
}
