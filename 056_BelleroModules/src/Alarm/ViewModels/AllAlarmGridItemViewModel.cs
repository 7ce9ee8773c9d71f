/*
 * Wraps one alarm for the mixed All grid and exposes the fields of both boolean and level alarms,
 * so one row type can show either kind. Deadband, Level and IsOnTrigger fetch the typed model
 * through GetModel. When the alarm is not of that kind, they read as 0, empty or false and ignore
 * writes. IsBoolAlarm and IsLevelAlarm are plain flags that decide which variable names Triggers
 * offers.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models;
using System.Collections.Generic;
using System.Linq;
using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;
using IUndoRedoStack = BRASANO.MiviTia.Interfaces.Internal.IUndoRedoStack;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class AllAlarmGridItemViewModel : AbstractAlarmGridItemViewModel, IBoolAlarmGridItemViewModel, ILevelAlarmGridItemViewModel
    {
        #region Fields
        private bool isBoolAlarm;
        private bool isLevelAlarm;

        #endregion

        #region ctor
        public AllAlarmGridItemViewModel(IAlarm alarm,
                                         bool isSelected,
                                         ITargetService service,
                                         IEventAggregator eventAggregator,
                                         IUndoRedoStack undoRedoStack,
                                         IAlarmGridViewModel alarmGridViewModel)
                                         : base(alarm, isSelected, service, eventAggregator, undoRedoStack, alarmGridViewModel)
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Reads and writes go through the ILevelAlarm model; for a bool alarm GetModel gives null,
        /// so the getter returns 0 and the setter does nothing.
        /// </summary>
        public int Deadband
        {
            get
            {
                var alarm = GetModel<ILevelAlarm>();
                return alarm?.Deadband ?? 0;
            }
            set
            {
                var alarm = GetModel<ILevelAlarm>();
                if (alarm != null)
                    alarm.Deadband = value;
            }
        }

        /// <summary>
        /// Plain flag with no change notification; Triggers reads it on every access, so bindings
        /// are not refreshed when it changes.
        /// </summary>
        public bool IsBoolAlarm
        {
            get
            {
                return isBoolAlarm;
            }
            set
            {
                isBoolAlarm = value;
            }
        }

        public bool IsLevelAlarm
        {
            get
            {
                return isLevelAlarm;
            }
            set
            {
                isLevelAlarm = value;
            }
        }

        /// <summary>
        /// Applies only to IBoolAlarm models; a level alarm reads false here, and writes to it are
        /// dropped.
        /// </summary>
        public bool IsOnTrigger
        {
            get
            {
                var alarm = GetModel<IBoolAlarm>();
                return alarm?.IsOnTrigger ?? false;
            }
            set
            {
                var alarm = GetModel<IBoolAlarm>();
                if (alarm != null)
                    alarm.IsOnTrigger = value;
            }
        }

        public string Level
        {
            get
            {
                var alarm = GetModel<ILevelAlarm>();
                return alarm != null ? alarm.Level : string.Empty;
            }
            set
            {
                var alarm = GetModel<ILevelAlarm>();
                // Null or empty input is dropped, so this property cannot clear the level, and a
                // write to a non-level alarm is ignored.
                if (alarm != null && !string.IsNullOrEmpty(value))
                    alarm.Level = value;
            }
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // The bool flag is checked first, so if both flags are set the row offers only
                // bool variable names from the query provider.
                if (IsBoolAlarm)
                {
                    var triggers = VariableManager.QueryProvider.GetBoolVariableNames();
                    return triggers;
                }
                else if (IsLevelAlarm)
                {
                    // A level row lists every variable except the String, BOOL, Enumerated and
                    // ArrayBoolean types. The query is lazy, so it reflects
                    // VariableManager.Variables when it is enumerated, not when Triggers is read.
                    var triggers = this.VariableManager.Variables.Where(x => x.VariableType != VariableTypes.String
                                                                            && x.VariableType != VariableTypes.BOOL 
                                                                            && x.VariableType != VariableTypes.Enumerated 
                                                                            && x.VariableType != VariableTypes.ArrayBoolean).Select(x => x.FullName);
                    return triggers;
                }
                else
                {
                    // With neither flag set, the full name of every variable is offered, whatever
                    // its type.
                    var triggers = this.VariableManager.Variables.Select(x => x.FullName);
                    return triggers;
                }
            }
        }
        #endregion
     
        #region Protected/Private Methods
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);


        }
        #endregion
    }
}
