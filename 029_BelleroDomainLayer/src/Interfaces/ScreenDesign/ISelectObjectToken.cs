/*
 * Describes a token that holds candidate property objects and the name of the one selected among
 * them.
 */
namespace Bellero.DomainLayer.Interfaces.ScreenDesign
{
    using System.Collections.Generic;
    using Bellero.SharedInterfaces.Interfaces;

    internal interface ISelectObjectToken
    {
        IEnumerable<IPropertyObject> Objects { get; }

        string SelectedObjectName { get; }

        IPropertyObject GetSelectedObject();
    }
}
