using System;
using System.Collections.Generic;
using Bellero.Core.Events;
using Domain.Core.Common;

namespace Bellero.Modules.RecipeManagement.Helpers
{
    /// <summary>The navigation to a recipe view after an undo or redo.</summary>
    internal static class NavigationHelper
    {
        /// <summary>
        /// Opens <paramref name="viewKey"/> at each of <paramref name="ids"/>, whose parents are <paramref name="parentIds"/>
        /// (the nearest first: a group, then its family).
        /// </summary>
        public static NavigateToViewEventArgs GetNavigationArgs(string viewKey, ObjectType type, IEnumerable<Guid> ids, IEnumerable<Guid> parentIds, string propertyFullName = null)
        {
            var navigationArgs = new NavigateToViewEventArgs(viewKey);
            foreach (var id in ids ?? Array.Empty<Guid>())
            {
                var navigationObject = new NavigationObjectIdentifier(type, null, id, propertyFullName: propertyFullName);
                foreach (var parentId in parentIds ?? Array.Empty<Guid>())
                {
                    navigationObject.ParentIds.Add(parentId);
                }

                navigationArgs.ObjectsToNavigate.Add(navigationObject);
            }

            return navigationArgs;
        }
    }
}
