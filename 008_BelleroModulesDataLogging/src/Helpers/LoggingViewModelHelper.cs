using System;
using Bellero.Core.Events;
using Domain.Core.Common;

namespace Bellero.Modules.DataLogging.Helpers;

/// <summary>
/// Builds the navigation the data logging undo commands ask for: the view to open and, when given, the object (and
/// property) it selects.
/// </summary>
internal static class LoggingViewModelHelper
{
    /// <summary>
    /// The view <paramref name="viewKey"/>; the object is selected only when both its type and id are given, and a
    /// record is found under its group (<paramref name="loggingGroupId"/>).
    /// </summary>
    public static NavigateToViewEventArgs GetNavigationArgs(string viewKey, ObjectType? type = null, Guid? objectId = null, string propertyFullName = null, Guid? loggingGroupId = null)
    {
        var navigationArgs = new NavigateToViewEventArgs(viewKey);
        if (type != null && objectId != null)
        {
            var objectToSelect = new NavigationObjectIdentifier(type.Value, null, objectId.Value, propertyFullName: propertyFullName);
            if (loggingGroupId != null)
            {
                objectToSelect.ParentIds.Add(loggingGroupId.Value);
            }

            navigationArgs.ObjectsToNavigate.Add(objectToSelect);
        }

        return navigationArgs;
    }
}
