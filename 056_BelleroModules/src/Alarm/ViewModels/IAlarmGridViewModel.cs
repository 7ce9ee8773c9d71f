/*
 * Contract for the alarm grid's view model. Disposal and copy/paste come from its base interfaces.
 * On top of those it adds and removes alarms in a selected group, holds an undo/redo stack, and
 * reacts to alarms added or removed elsewhere.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.Alarm.ViewModels
{
    public interface IAlarmGridViewModel : IDisposable, ICopyPaste
    {
        event EventHandler SelectedAlarmChanged;

        bool CanAdd { get; }
        bool CanRemove { get; }
        IAlarmGroup SelectedGroup { get; set; }
        IUndoRedoStack UndoRedoStack { get; }
        void Add();
        void CleanUp();
        /// <summary>
        /// The undoable alarm command looks rows up here by alarm id and skips notifying a row when
        /// null comes back.
        /// </summary>
        AbstractAlarmGridItemViewModel GetItemViewModel(int id);
        void LoadData();
        void UpdateVariableNameInEditor();
        void OnAlarmsAdded(AlarmsAddedEvent args);
        void OnAlarmsRemoved(Tuple<IEnumerable<string>, IEnumerable<int>> alarms);
        void Remove();
        void SetAlarmGroup(IAlarmGroup alarmGroup);
        /// <summary>
        /// The undoable alarm command calls this after it removes alarms.
        /// </summary>
        void SetAlarmSelectedObjectViewModel();
        void SetErrorAlarm(int alarmID, string propertyName);
    }
}
