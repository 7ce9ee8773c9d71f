using System;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels;

/// <summary>
/// Event arguments with the information about the item which should be selected.
/// </summary>
internal class ScreenNavigationEventArgs : EventArgs
{
    /// <summary>
    /// Object type to be selected.
    /// </summary>
    public ObjectType ObjectType { get; }

    /// <summary>
    /// Object id to be selected.
    /// </summary>
    public Guid ObjectId { get; }

    /// <summary>
    /// Constructor accepting all the parameters.
    /// </summary>
    /// <param name="objectType">Type of the object to select.</param>
    /// <param name="objectId">Id of the object to select.</param>
    public ScreenNavigationEventArgs(ObjectType objectType, Guid objectId)
    {
        // Both values are fixed at construction, so one instance always points to a single item.
        ObjectType = objectType;
        ObjectId = objectId;
    }
}
