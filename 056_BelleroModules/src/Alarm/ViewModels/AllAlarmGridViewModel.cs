/*
 * Builds one grid of alarm rows that can span alarm groups. When no group is set, RefreshAlarms
 * walks every group of the alarm service and adds a row for each of its alarms; when a group is
 * set, only the group with the same name is populated. SetAlarmGroup stores the group that
 * RefreshAlarms and Dispose read, and hooks that group's cancellable property-change event, so
 * renaming it to a name the alarm service already holds is vetoed. PopulateAlarm copies level or
 * bool details onto each row and wires its severity handler, and adding new alarms stays switched
 * off throughout.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;

namespace Bellero.Modules.Alarm.ViewModels
{
    internal class AllAlarmGridViewModel : AbstractAlarmGridViewModel<AllAlarmGridItemViewModel>
    {
        /// <summary>
        /// Set true when the last SetAlarmGroup call received null and false otherwise;
        /// RefreshAlarms narrows to one group only while this is false.
        /// </summary>
        private bool isAlarmGroupSelected;
        /// <summary>
        /// Kept so RefreshAlarms and the rename veto can reach the alarm service's groups.
        /// </summary>
        private ITargetService service;

        public AllAlarmGridViewModel(ITargetService service, IEventAggregator eventAggregatorInstance,
                    IAlarmGridViewModelFactory factory, ISelectedObjectViewModel selectedObjViewModel, IUndoRedoFactory undoRedoFactory)
            : base(service, eventAggregatorInstance, factory, selectedObjViewModel, undoRedoFactory)
        {
            this.service = service;
        }

        public bool IsAlarmGroupSelected
        {
            get
            {
                return this.isAlarmGroupSelected;
            }

            set
            {
                this.isAlarmGroupSelected = value;
                OnPropertyChanged("IsAlarmGroupSelected");
            }
        }

        public override void CleanUp()
        {
            base.CleanUp();
        }

        /// <summary>
        /// Each non-null group gets the rename veto attached before the next refresh uses it.
        /// </summary>
        public override void SetAlarmGroup(IAlarmGroup alarmGroup)
        {
            this.selectedAlarmGroup = alarmGroup;
            if (this.selectedAlarmGroup != null)
            {
                this.IsAlarmGroupSelected = false;
                // The handler is attached weakly, so the group does not keep this grid alive;
                // Dispose detaches it again.
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(this.selectedAlarmGroup, "PropertyChangedCancelEvent", this.OnCancelPropertyChanged);
            }
            else
            {
                this.IsAlarmGroupSelected = true;
            }
        }

        /// <summary>
        /// Paste is allowed when the clipboard copy info is marked "Both", "Level" or "Bool", since
        /// this grid shows both alarm kinds. For example, "Level" gives true, while an empty mark
        /// or a clipboard with no copy info gives false.
        /// </summary>
        [CoverageExcludeAttribute]
        protected override bool CanPasteAlarm()
        {
            bool allowPaste = false;
            IDataObject clipboard = Infrastructure.Helpers.Clipboard.GetDataObject();
            if (clipboard != null && clipboard.GetDataPresent(typeof(ICopyProjectInformation)))
            {
                CopyProjectInformation copyProjectInfo = clipboard.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                if (copyProjectInfo == null || string.IsNullOrEmpty(copyProjectInfo.SpecialModelTypeCheck))
                {
                    return false;
                }

                allowPaste = copyProjectInfo.SpecialModelTypeCheck == "Both"
                    || copyProjectInfo.SpecialModelTypeCheck == "Level"
                    || copyProjectInfo.SpecialModelTypeCheck == "Bool";
            }

            return allowPaste;
        }

        /// <summary>
        /// Rows here come only from existing alarms, so a create request turns CanAdd off and
        /// yields no row.
        /// </summary>
        protected override AllAlarmGridItemViewModel CreateAlarm()
        {
            this.CanAdd = false;
            return null;
        }

        /// <summary>
        /// Only the group stored at disposal time is detached, and only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.selectedAlarmGroup != null)
            {
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(this.selectedAlarmGroup, "PropertyChangedCancelEvent", this.OnCancelPropertyChanged);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns rows only for a chosen subset; a full refresh (null argument) fills Alarms but
        /// returns an empty list. CleanUp runs for a full refresh or when no group is set. A
        /// partial refresh on a set group skips it, so its rows join the existing Alarms.
        /// </summary>
        protected override List<AllAlarmGridItemViewModel> RefreshAlarms(IEnumerable<IAlarm> chosenAlarmsToBeUpdated = null)
        {
            List<AllAlarmGridItemViewModel> refreshedAlarms = new List<AllAlarmGridItemViewModel>();
            if (chosenAlarmsToBeUpdated == null || this.selectedAlarmGroup == null)
            {
                this.CleanUp();
            }

            // With a group set, the loop stops at the first group whose name equals the stored
            // group's name. With none set, every group is populated from its own full Alarms list,
            // because the subset is not passed on. Example: no group and subset {a1} gives rows
            // for all alarms of all groups, and returns an empty list.
            foreach (IAlarmGroup alarmGroup in this.service.AlarmService.AlarmGroups)
            {
                if (!this.IsAlarmGroupSelected && this.selectedAlarmGroup != null && alarmGroup.Name.Equals(this.selectedAlarmGroup.Name))
                {
                    this.PopulateAlarm(alarmGroup, ref refreshedAlarms, chosenAlarmsToBeUpdated);
                    break;
                }
                else if (this.selectedAlarmGroup == null)
                {
                    this.PopulateAlarm(alarmGroup, ref refreshedAlarms);
                }
            }

            if (this.Alarms != null)
            {
                this.OnPropertyChanged(() => this.Alarms);
            }

            // Kept off after every refresh, matching CreateAlarm.
            this.CanAdd = false;
            return refreshedAlarms;
        }

        /// <summary>
        /// The subset is returned unfiltered; PopulateAlarm drops alarms of other groups
        /// afterwards.
        /// </summary>
        private IEnumerable<IAlarm> GetAlarmsToBeUpdated(IAlarmGroup alarmGroup, IEnumerable<IAlarm> chosenAlarmsToBeUpdated)
        {
            IEnumerable<IAlarm> alarmsToBeUpdated;
            if (chosenAlarmsToBeUpdated != null)
            {
                alarmsToBeUpdated = chosenAlarmsToBeUpdated;
            }
            else
            {
                alarmsToBeUpdated = alarmGroup.Alarms;
            }

            return alarmsToBeUpdated;
        }

        /// <summary>
        /// Only Name changes are checked. The change is cancelled when FindGroupByName finds any
        /// group with the proposed name, and other properties pass unchanged.
        /// </summary>
        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name")
            {
                string name = e.Value.ToString();
                e.Cancel = this.service.AlarmService.FindGroupByName(name) != null;
            }
        }

        /// <summary>
        /// With a group set, alarms whose AlarmGroupId differs from its ModelId are skipped, which
        /// keeps a subset's foreign alarms out. Every row goes into Alarms, but into
        /// refreshedAlarms only when a subset was given.
        /// </summary>
        private void PopulateAlarm(IAlarmGroup alarmGroup, ref List<AllAlarmGridItemViewModel> refreshedAlarms, IEnumerable<IAlarm> chosenAlarmsToBeUpdated = null)
        {
            var alarmsToBeUpdated = this.GetAlarmsToBeUpdated(alarmGroup, chosenAlarmsToBeUpdated);
            foreach (var alarm in alarmsToBeUpdated)
            {
                if (this.selectedAlarmGroup != null && this.selectedAlarmGroup.ModelId != alarm.AlarmGroupId)
                {
                    continue;
                }

                var item = new AllAlarmGridItemViewModel(alarm, false, this.ResService, this.EventAggregator, this.UndoRedoStack, this);
                if (item == null)
                {
                    continue;
                }

                // The row shows the group's name, not its id.
                item.AlarmGroup = alarmGroup.Name;

                // Any alarm that is not an ILevelAlarm is shown as a bool row; IsOnTrigger is
                // copied only when the alarm really is an IBoolAlarm.
                var levelAlarm = alarm as ILevelAlarm;
                if (levelAlarm != null)
                {
                    item.Deadband = levelAlarm == null ? item.Deadband : levelAlarm.Deadband;
                    item.Level = levelAlarm == null ? item.Level : levelAlarm.Level;
                    item.IsLevelAlarm = true;
                    item.IsBoolAlarm = false;
                }
                else
                {
                    var boolAlarm = alarm as IBoolAlarm;
                    if (boolAlarm != null)
                    {
                        item.IsOnTrigger = alarm == null ? item.IsOnTrigger : boolAlarm.IsOnTrigger;
                    }

                    item.IsLevelAlarm = false;
                    item.IsBoolAlarm = true;
                }

                this.Alarms.Add(item);

                if (chosenAlarmsToBeUpdated != null)
                {
                    refreshedAlarms.Add(item);
                }

                // Removing before adding leaves exactly one subscription, even if this handler was
                // attached earlier.
                item.SeverityChanged -= this.OnSeverityChanged;
                item.SeverityChanged += this.OnSeverityChanged;
            }
        }
    }
}
