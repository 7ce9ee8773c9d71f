/*
 * Declares the contract for creating alarm grid view models and their row items, together with the
 * row interfaces for bool and level alarms. Both row interfaces extend IAlarmGridItemViewModel and
 * each exposes its own Triggers list.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Defines;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.Alarm.ViewModels
{
    public interface IAlarmGridViewModelFactory
    {
        IAlarmGridViewModel Create(IUnityContainer unityContainer, AlarmConditionType condition);
        IBoolAlarmGridItemViewModel CreateBoolItem(ITargetService service, IBoolAlarm alarm, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IAlarmGridViewModel alarmGridViewModel);
        ILevelAlarmGridItemViewModel CreateLevelItem(ITargetService service, ILevelAlarm alarm, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IAlarmGridViewModel alarmGridViewModel);
    }

    /// <summary>
    /// Row for a bool alarm. IsOnTrigger is settable, and Triggers is a read-only sequence of
    /// strings.
    /// </summary>
    public interface IBoolAlarmGridItemViewModel: IAlarmGridItemViewModel
    {
        bool IsOnTrigger { get; set; }
        IEnumerable<string> Triggers { get; }
    }

    /// <summary>
    /// Row for a level alarm. Level is kept as a string, Deadband as an int.
    /// </summary>
    public interface ILevelAlarmGridItemViewModel: IAlarmGridItemViewModel
    {
        string Level { get; set; }
        int Deadband { get; set; }
        IEnumerable<string> Triggers { get; }
    }
}
