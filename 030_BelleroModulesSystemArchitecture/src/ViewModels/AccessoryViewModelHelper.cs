/*
 * Builds navigation arguments that open the "AccessoryEditor" view, either for one optional
 * accessory or for each object in a list of patches. Both methods create fresh arguments and add
 * one Accessory-typed NavigationObjectIdentifier per target. Patch targets carry the property name
 * of their last patched property, if they have one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal static class AccessoryViewModelHelper
    {
        public static NavigateToViewEventArgs GeNavigationArgs(
            Guid? accessoryId = null,
            string subType = null,
            string propertyFullName = null)
        {
            NavigateToViewEventArgs args = new NavigateToViewEventArgs("AccessoryEditor");
            // With no id, the returned arguments name the view but hold no objects to navigate to.
            if (accessoryId.HasValue)
            {
                NavigationObjectIdentifier objId = new NavigationObjectIdentifier
                (
                    ObjectType.Accessory,
                    subType,
                    accessoryId.Value,
                    propertyFullName: propertyFullName
                );
                args.ObjectsToNavigate.Add(objId);
            }

            return args;
        }

        public static NavigateToViewEventArgs GetPatchNavigationArgs(IList<PatchInfo> patches)
        {
            NavigateToViewEventArgs args = new NavigateToViewEventArgs("AccessoryEditor");
            foreach (var patch in patches)
            {
                // The property name comes from the last entry of PatchPropertyInfos, and an empty
                // list gives null. The subtype is always null here.
                NavigationObjectIdentifier objId = new NavigationObjectIdentifier
                (
                    ObjectType.Accessory,
                    null,
                    patch.ObjectInfo.UniqueId,
                    propertyFullName: patch.PatchPropertyInfos.LastOrDefault()?.PropertyInfo.PropertyFullName
                );
                args.ObjectsToNavigate.Add(objId);
            }

            return args;
        }
    }
}
