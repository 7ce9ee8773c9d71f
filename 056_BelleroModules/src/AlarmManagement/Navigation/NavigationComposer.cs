using System;
using System.Collections.Generic;
using Bellero.Core.Events;
using Domain.Core.Common;

namespace Bellero.Modules.AlarmManagement.Navigation
{
    /// <summary>The navigation to an alarm view after an undo or redo.</summary>
    internal static class NavigationComposer
    {
        /// <summary>
        /// Opens the editor of <paramref name="ownerView"/> at the objects <paramref name="ids"/> of <paramref name="objectType"/> in the
        /// group <paramref name="alarmGroupId"/>; without ids, at the group itself.
        /// </summary>
        public static NavigateToViewEventArgs GetNavigationArgs(AlarmChangeOwnerView ownerView, ObjectType? objectType = null, IEnumerable<Guid> ids = null,
            Guid? alarmGroupId = null, string propertyFullName = null)
        {
            var navigationArgs = new NavigateToViewEventArgs(GetEditorViewKey(ownerView));
            if (ids == null)
            {
                if (alarmGroupId != null)
                {
                    navigationArgs.ObjectsToNavigate.Add(new NavigationObjectIdentifier(ObjectType.AlarmGroup, null, alarmGroupId.Value));
                }

                return navigationArgs;
            }

            foreach (var id in ids)
            {
                var navigationObject = new NavigationObjectIdentifier(objectType ?? ObjectType.AlarmObject, null, id, propertyFullName: propertyFullName);
                if (alarmGroupId != null)
                {
                    navigationObject.ParentIds.Add(alarmGroupId.Value);
                }

                navigationArgs.ObjectsToNavigate.Add(navigationObject);
            }

            return navigationArgs;
        }

        /// <summary>Opens <paramref name="viewKey"/>, at the object <paramref name="id"/> of <paramref name="objectType"/> when one is given.</summary>
        public static NavigateToViewEventArgs GetNavigationArgs(string viewKey, ObjectType? objectType = null, Guid? id = null, string propertyFullName = null)
        {
            var navigationArgs = new NavigateToViewEventArgs(viewKey);
            if (objectType != null && id != null)
            {
                navigationArgs.ObjectsToNavigate.Add(new NavigationObjectIdentifier(objectType.Value, null, id.Value, propertyFullName: propertyFullName));
            }

            return navigationArgs;
        }

        private static string GetEditorViewKey(AlarmChangeOwnerView ownerView) =>
            ownerView switch
            {
                AlarmChangeOwnerView.AllAlarm => ViewKeys.AllAlarmEditor,
                AlarmChangeOwnerView.BoolAlarm => ViewKeys.BoolAlarmEditor,
                AlarmChangeOwnerView.LevelAlarm => ViewKeys.LevelAlarmEditor,
                _ => ViewKeys.AlarmGroupEditor
            };
    }
}
