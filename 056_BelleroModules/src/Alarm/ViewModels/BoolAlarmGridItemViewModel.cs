/*
 * Grid row for a bool alarm. Reads and writes go straight through to the wrapped IBoolAlarm
 * obtained by GetModel, and an IsOnTrigger edit is pushed to the undo/redo stack with its old and
 * new values before the model changes. The kind flags are fixed and their setters discard writes.
 * Trigger choices are the variable manager's bool variable names.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class BoolAlarmGridItemViewModel : AbstractAlarmGridItemViewModel, IBoolAlarmGridItemViewModel
    {
        public BoolAlarmGridItemViewModel(
                        IBoolAlarm alarm,
                        bool isSelected,
                        ITargetService service,
                        IEventAggregator eventAggregator,
                        IUndoRedoStack undoRedoStack,
                        IAlarmGridViewModel alarmGridViewModel)
                        : base(alarm, isSelected, service, eventAggregator, undoRedoStack, alarmGridViewModel)
        {
        }

        /// <summary>
        /// Always true for this row type; the setter discards any value written to it.
        /// </summary>
        public bool IsBoolAlarm
        {
            get
            {
                return true;
            }

            set
            {
            }
        }

        public bool IsLevelAlarm
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        public bool IsOnTrigger
        {
            get
            {
                return this.GetModel<IBoolAlarm>().IsOnTrigger;
            }

            // An equal value is ignored, so a no-op leaves no undo entry. The command is pushed
            // before the assignment so it still sees the old value.
            set
            {
                if (this.GetModel<IBoolAlarm>().IsOnTrigger != value)
                {
                    this.PushPropertyChangedUndoableCommand("IsOnTrigger", this.GetModel<IBoolAlarm>().IsOnTrigger, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false, viewModelPropertyName: "IsOnTrigger");

                    this.GetModel<IBoolAlarm>().IsOnTrigger = value;
                }
            }
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // Re-queried on every read, so the list follows the current variables.
                return this.VariableManager.QueryProvider.GetBoolVariableNames();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
