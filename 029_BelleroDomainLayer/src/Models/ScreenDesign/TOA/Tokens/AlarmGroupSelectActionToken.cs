/*
 * Presents alarm groups as the selectable objects of a screen-design action token and keeps its
 * binding in step with alarm-group changes. Each constructor subscribes to
 * AlarmGroupRemoveBindingEvent through the inherited event handler, and UnsubscribeEvents releases
 * that subscription after the base ones. Remove and rename notifications arrive as untyped args,
 * are type-checked, and are forwarded to the inherited internal update methods. The binding
 * dictionaries extend the base result with an alarm record object type and turn the selected
 * IAlarmGroup into source entries under "Parameter".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public abstract class AlarmGroupSelectActionToken : PropertyObjectSelectActionToken<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>
    {
        #region Fields

        /// <summary>
        /// Starts false and is never assigned in this class; when true, Objects puts a dummy "All"
        /// entry first.
        /// </summary>
        protected bool IsSupportAllGroups;

        /// <summary>
        /// When true and the alarm service exposes a system error group, Objects adds that group
        /// last.
        /// </summary>
        protected bool IsSupportSystemErrorGroup;

        /// <summary>
        /// Kept so UnsubscribeEvents can release the removal subscription made during construction;
        /// stays null when no event handler was available.
        /// </summary>
        private IEventSubscriptionToken alarmGroupRemoveBindingEventToken;

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmGroupSelectActionToken" /> class.
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="node">
        /// The node.
        /// </param>
        public AlarmGroupSelectActionToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            // Runs after the base constructor, so the subscription uses whatever
            // ServiceEventHandler the base left in place.
            this.InitializeAdditionalEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmGroupSelectActionToken" /> class.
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
        public AlarmGroupSelectActionToken(
            ITargetService service, 
            TokenNode parentNode, 
            IDictionary<string, object> data,
            IPropertyObject rootObject)
        : base(service, parentNode, data, rootObject)
        {
            this.InitializeAdditionalEvents();
        }

        #endregion

        #region Propteries

        /// <summary>
        /// Rebuilt on every read in a fixed order: optional "All", the service's alarm groups, then
        /// the optional system error group. With both flags true, three groups and a system error
        /// group present, the list has five entries.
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

                // A null service, alarm service or group collection becomes an empty list instead
                // of throwing.
                var groupsList = this.Service?.AlarmService?.AlarmGroups
                                     ?.Select(x => (IPropertyObject)x).ToList()
                                 ?? new List<IPropertyObject>();
                if (groupsList.Count > 0)
                {
                    groups.AddRange(groupsList);
                }

                IPropertyObject systemErrorGroup = this.Service?.AlarmService?.SystemErrorGroup;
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
            // Base subscriptions are released first; the call is skipped when no event handler
            // exists.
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

            // Matches each entry's Value against the selected object name; a null EventArgs
            // collection gives false, so the method returns without changes.
            bool isAlarmFolderRemoved = eventArgs.EventArgs?.Any(x => x.Value == this.SelectedObjectName) == true;
            if (!isAlarmFolderRemoved)
            {
                return;
            }

            // First cannot throw here because the Any check above already found a match; the
            // matched value, as text, goes to the inherited removal logic.
            this.UpdateSourceOnRemoveInternal(eventArgs.EventArgs
                .First(x => x.Value == this.SelectedObjectName).Value.ToString());
        }

        protected override void UpdateSourceOnRename(object args)
        {
            if (!(args is AlarmGroupChangedArgs eventArgs))
            {
                return;
            }

            // Passes the new name first and the old name second.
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
            // The alarm object type is added only when the base result already contains a
            // BindingType entry.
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
            // A missing selection, or one that is not an IAlarmGroup, yields an empty dictionary.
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
                // Names of the removed groups, enumerated lazily; only the first dot-separated
                // segment of ActualName is matched against them.
                IEnumerable<string> ids = eventArgs.Select(alarmGroup => alarmGroup.AlarmGroupName);
                // For ActualName "GroupA.Tag1" the path is ["GroupA", "Tag1"], and the screen is
                // marked modified if "GroupA" was removed. A null ActualName gives an empty array,
                // which the length check skips.
                var actualPath = this.ActualName?.Split('.')
                                 ?? new string[0];
                if (actualPath.Length >= 1 && ids.Contains(actualPath[0]))
                {
                    this.UpdateModifiedScreen();
                }
            }
        }

        #endregion
    }
}
