/*
 * Grid of level alarms for the selected group. RefreshAlarms builds a row through the item factory
 * for each ILevelAlarm of SelectedGroup, adds it to Alarms and hooks its severity event.
 * CreateAlarm asks the alarm service for a new level alarm in SelectedGroup, gives it an empty
 * message and validates its properties. CleanUp disposes the event subscription tokens before the
 * base cleanup. Paste is limited to clipboard content marked for level alarms.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace Bellero.Modules.Alarm.ViewModels
{
    public sealed class LevelAlarmGridViewModel : AbstractAlarmGridViewModel<ILevelAlarmGridItemViewModel>
    {
        public LevelAlarmGridViewModel(ITargetService service, IEventAggregator eventAggregatorInstance,
            IAlarmGridViewModelFactory factory, ISelectedObjectViewModel selectedObjViewModel,
            IUndoRedoFactory undoRedoFactory)
            : base(service, eventAggregatorInstance, factory, selectedObjViewModel, undoRedoFactory)
        {
        }

        /// <summary>
        /// Each token is disposed before the list is cleared, so its subscription ends rather than
        /// being dropped; null entries are skipped.
        /// </summary>
        public override void CleanUp()
        {
            if (this.subscriptionTokens != null)
            {
                foreach (IEventSubscriptionToken token in this.subscriptionTokens)
                {
                    token?.Dispose();
                }

                this.subscriptionTokens.Clear();
            }

            base.CleanUp();
        }

        /// <summary>
        /// Only "Both" and "Level" marks allow paste. Content marked "Bool", an empty mark, or a
        /// clipboard without copy info gives false.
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
                    || copyProjectInfo.SpecialModelTypeCheck == "Level";
            }

            return allowPaste;
        }

        /// <summary>
        /// The alarm is created in the service as AddedAlarmType.NewAlarms, and this method hands
        /// back no row itself.
        /// </summary>
        protected override ILevelAlarmGridItemViewModel CreateAlarm()
        {
            var alarm = this.ResService.AlarmService.CreateLevelAlarm(SelectedGroup, AddedAlarmType.NewAlarms);
            alarm.Message = this.ResService.AlarmService.CreateAlarmMessage(string.Empty);

            // Validation runs only when the created alarm implements IModelValidate.
            var x = alarm as IModelValidate;
            if (x != null)
            {
                x.ValidatePropertiesCollection(alarm.Properties);
            }
            
            return null;
        }

        /// <summary>
        /// With no SelectedGroup, nothing is built and an empty list is returned. A subset loses
        /// its non-level alarms and any alarm whose AlarmGroupId differs from the group's ModelId.
        /// Example: {level alarm of this group, bool alarm} gives one row. A full refresh adds rows
        /// to Alarms but returns an empty list.
        /// </summary>
        protected override List<ILevelAlarmGridItemViewModel> RefreshAlarms(IEnumerable<IAlarm> chosenAlarmsToBeUpdated = null)
        {
            List<ILevelAlarmGridItemViewModel> refreshedAlarms = new List<ILevelAlarmGridItemViewModel>();
            if (this.SelectedGroup == null)
            {
                return refreshedAlarms;
            }

            IEnumerable<ILevelAlarm> alarmsToBeUpdated;
            if (chosenAlarmsToBeUpdated != null)
            {
                alarmsToBeUpdated = chosenAlarmsToBeUpdated.OfType<ILevelAlarm>().Where(x => x.AlarmGroupId == this.SelectedGroup.ModelId);
            }
            else
            {
                alarmsToBeUpdated = this.SelectedGroup.Alarms.OfType<ILevelAlarm>();
            }

            foreach (var alarm in alarmsToBeUpdated)
            {
                var item = this.ItemFactory.CreateLevelItem(this.ResService, alarm, this.EventAggregator, this.UndoRedoStack, this);
                this.Alarms.Add(item);

                if (chosenAlarmsToBeUpdated != null)
                {
                    refreshedAlarms.Add(item);
                }

                // Removing before adding keeps a single subscription per row.
                item.SeverityChanged -= this.OnSeverityChanged;
                item.SeverityChanged += this.OnSeverityChanged;
            }

            if (this.Alarms != null)
            {
                this.OnPropertyChanged(() => this.Alarms);
            }

            return refreshedAlarms;
        }
    }
}
