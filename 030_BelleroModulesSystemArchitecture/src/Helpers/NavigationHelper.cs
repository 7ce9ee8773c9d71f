/*
 * Builds the event arguments for navigating to a view, optionally pointing at one object to
 * select.
 */
using System;
using Bellero.Core.Events;
using Domain.Core.Common;

namespace Bellero.Modules.SystemArchitecture.Helpers
{
public static class NavigationHelper
    {
        public static NavigateToViewEventArgs GetNavigationArgs(string viewKey, ObjectType type, Guid? idToSelect = default, string subType = null, string propertyFullName = null, Guid? parentUniqueId = default)
        {
             NavigateToViewEventArgs navigationArgs = new(viewKey);

            // Without idToSelect the result names only the view, and type, subType,
            // propertyFullName and parentUniqueId are then ignored; a parent id is attached only
            // when both ids are given.
            if (idToSelect is not null)
            {
                NavigationObjectIdentifier navigationObject = new(type, subType, idToSelect.Value, propertyFullName: propertyFullName);
                if (parentUniqueId is not null)
                {
                    navigationObject.ParentIds.Add(parentUniqueId.Value);
                }

                navigationArgs.ObjectsToNavigate.Add(navigationObject);
             }

            return navigationArgs;
        }
    }
}
