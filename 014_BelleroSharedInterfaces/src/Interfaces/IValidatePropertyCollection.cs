using Bellero.SharedInterfaces.Events;
using System;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Interface support for properties that need to validated and handle errors
    /// </summary>
    public interface IValidatePropertyCollection
    {
        event EventHandler<ErrorIdentifierArgs> NotifyError;

        Func<IPropertyObject> GetPropertyObject { get; set; }
    }
}
