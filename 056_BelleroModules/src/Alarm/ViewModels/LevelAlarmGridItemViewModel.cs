/*
 * Grid row for a level alarm. Deadband and Level pass straight through to the wrapped ILevelAlarm,
 * and each change first pushes an undo/redo command with its old and new values. The kind flags
 * are fixed and ignore writes. Trigger choices are the full names of variables whose type is not
 * BOOL, Array or Undeclared.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class LevelAlarmGridItemViewModel : AbstractAlarmGridItemViewModel, ILevelAlarmGridItemViewModel
    {
        public LevelAlarmGridItemViewModel(
            ILevelAlarm alarm,
            bool isSelected,
            ITargetService service,
            IEventAggregator eventAggregator,
            IUndoRedoStack undoRedoStack,
            IAlarmGridViewModel alarmGridViewModel)
            : base(alarm, isSelected, service, eventAggregator, undoRedoStack, alarmGridViewModel)
        {
        }

        public int Deadband
        {
            get
            {
                return this.GetModel<ILevelAlarm>().Deadband;
            }

            // An equal value pushes nothing. The undo command is recorded before the model
            // changes, so it captures the old deadband.
            set
            {
                if (this.GetModel<ILevelAlarm>().Deadband != value)
                {
                    this.PushPropertyChangedUndoableCommand("Deadband", this.GetModel<ILevelAlarm>().Deadband, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false, viewModelPropertyName: "Deadband");

                    this.GetModel<ILevelAlarm>().Deadband = value;
                }
            }
        }

        public bool IsBoolAlarm
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        public bool IsLevelAlarm
        {
            get
            {
                return true;
            }

            set
            {
            }
        }

        public string Level
        {
            get
            {
                return this.GetModel<ILevelAlarm>().Level;
            }

            // A null or empty Level is refused outright, leaving both the model and the undo stack
            // untouched; for example, setting "" keeps the previous level.
            set
            {
                if (this.GetModel<ILevelAlarm>().Level != value && !string.IsNullOrEmpty(value))
                {
                    this.PushPropertyChangedUndoableCommand("Level", this.GetModel<ILevelAlarm>().Level, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false, viewModelPropertyName: "Level");

                    this.GetModel<ILevelAlarm>().Level = value;
                }
            }
        }

        /// <summary>
        /// The query is deferred, so each enumeration reflects the variable manager at that moment.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                return this.VariableManager.Variables.Where(x => x.VariableType != VariableTypes.BOOL &&
                                                                 x.VariableType != VariableTypes.Array &&
                                                                 x.VariableType != VariableTypes.Undeclared).Select(x => x.FullName);
            }
        }
    }
}
