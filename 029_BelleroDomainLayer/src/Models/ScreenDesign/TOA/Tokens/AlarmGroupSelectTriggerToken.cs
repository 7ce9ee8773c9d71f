/*
 * Presents alarm groups as the selectable objects of a screen-design trigger token and reacts when
 * groups are removed or renamed. The constructor caches the alarm service, then subscribes to
 * AlarmGroupRemoveBindingEvent, and UnsubscribeEvents releases that subscription together with the
 * base ones. Type-checked remove and rename notifications are forwarded to inherited internal
 * handlers. The binding dictionaries tag the binding as an alarm record and describe the selected
 * IAlarmGroup under "Parameter".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public abstract class AlarmGroupSelectTriggerToken : PropertyObjectSelectTriggerToken<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>
    {
        #region Fields

        /// <summary>
        /// Captured once in the constructor; Objects reads groups from this cached service rather
        /// than from Service on each access.
        /// </summary>
        protected IAlarmService alarmService;

        /// <summary>
        /// False unless assigned elsewhere; when true, a dummy "All" object heads the Objects list.
        /// </summary>
        protected bool IsSupportAllGroups;

        protected bool IsSupportSystemErrorGroup;

        /// <summary>
        /// Released in UnsubscribeEvents; null if there was no event handler at subscription time.
        /// </summary>
        private IEventSubscriptionToken alarmGroupRemoveBindingEventToken;

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmGroupSelectTriggerToken" /> class.
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="rootObject">
        /// The Root objects.
        /// </param>
        public AlarmGroupSelectTriggerToken(
            ITargetService service, 
            TokenNode parentNode, 
            IDictionary<string, object> data,
            IPropertyObject rootObject)
        : base(service, parentNode, data, rootObject)
        {
            // Set before InitializeAdditionalEvents, so the service is available by the time any
            // removal event is handled.
            this.alarmService = service?.AlarmService;
            this.InitializeAdditionalEvents();
        }

        #endregion

        #region Propteries

        /// <summary>
        /// Produces a new list on each read: optional "All", then every alarm group, then the
        /// system error group if supported and present. With only two groups and both flags false,
        /// exactly those two are returned.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects
        {
            get
            {
                List<IPropertyObject> groups = new List<IPropertyObject>();

                if (this.IsSupportAllGroups)
                {
                    groups.Add(new TOAHelper.DummyPropertyObject("All"));
                }

                // A null service or group collection yields an empty list, so the AddRange step is
                // skipped.
                var groupsList = this.alarmService?.AlarmGroups
                                     ?.Select(x => (IPropertyObject)x).ToList()
                                 ?? new List<IPropertyObject>();
                if (groupsList.Count > 0)
                {
                    groups.AddRange(groupsList);
                }

                IPropertyObject systemErrorGroup = this.alarmService?.SystemErrorGroup;
                if (this.IsSupportSystemErrorGroup && systemErrorGroup != null)
                {
                    groups.Add(systemErrorGroup);
                }

                return groups;
            }
        }

        protected override string TypeString => "AlarmGroup";

        #endregion

        #region Public Methods

        public override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.ServiceEventHandler?.Unsubscribe(this.alarmGroupRemoveBindingEventToken);
        }

        #endregion

        #region Protected Methods

        protected override void UpdateSourceOnRemove(object args)
        {
            if (!(args is AlarmRemoveBindingEvent eventArgs))
            {
                return;
            }

            // A null EventArgs collection or no entry whose Value equals the selected name means
            // the selection is unaffected and nothing changes.
            bool isAlarmFolderRemoved = eventArgs.EventArgs?.Any(x => x.Value == this.SelectedObjectName) == true;
            if (!isAlarmFolderRemoved)
            {
                return;
            }

            // Marks the screen modified before the inherited removal handling, using the entry
            // found by the Any check so First cannot fail.
            this.UpdateModifiedScreen();
            this.UpdateSourceOnRemoveInternal(eventArgs.EventArgs
                .First(x => x.Value == this.SelectedObjectName).Value.ToString());
        }

        protected override void UpdateSourceOnRename(object args)
        {
            if (!(args is AlarmGroupChangedArgs eventArgs))
            {
                return;
            }

            // Forwards the new name and then the old name.
            this.UpdateSourceOnRenameInternal(eventArgs.Name, eventArgs.OldName);
        }

        #endregion

        #region Private Methods

        private void InitializeAdditionalEvents()
        {
            this.alarmGroupRemoveBindingEventToken =
                this.ServiceEventHandler?.Subscribe<AlarmGroupRemoveBindingEvent>(
                    x => this.DeleteAlarmGroup(x.EventArgs));
        }
        protected override IDictionary<string, object> GetBindingDictionary()
        {
            var bindingDictionary = base.GetBindingDictionary();
            // Adds the alarm record type only when the base dictionary already holds BindingType.
            if (bindingDictionary.ContainsKey("BindingType"))
            {
                bindingDictionary.Add(
                    "AlarmBindObjectType",
                    AlarmBindObjectType.AlarmRecord);
            }

            return bindingDictionary;
        }

        protected override IDictionary<string, object> GetBindingSourceDictionary()
        {
            // Yields an empty dictionary when the selection is absent or not an IAlarmGroup.
            var alarmGroup = this.GetSelectedObject() as IAlarmGroup;
            return alarmGroup != null
                       ? TOAHelper.GetAlarmGroupBindingSourceDictionary(alarmGroup, "Parameter")
                       : new Dictionary<string, object>();
        }

        protected override string GetBindingTypeName()
        {
            return "Alarm";
        }

        private void DeleteAlarmGroup(List<AlarmGroupInfo> eventArgs)
        {
            if (eventArgs != null)
            {
                IEnumerable<string> ids = eventArgs.Select(alarmGroup => alarmGroup.AlarmGroupName);
                // Splits ActualName on dots and compares only the first segment with the removed
                // group names; "Zone1.Pump" matches a removed "Zone1". A null name gives an empty
                // array and no update.
                var actualPath = this.ActualName?.Split('.')
                                 ?? new string[0];
                if (actualPath.Length >= 1 && ids.Contains(actualPath[0]))
                {
                    this.UpdateModifiedScreen();
                }
            }
        }
    }

    #endregion
}
