/*
 * Builds alarm grid view models and their row items. Grid view models come from the Unity
 * container under a registration name chosen by alarm condition. Row items are constructed
 * directly around a bool or level alarm.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System;

    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure.Defines;

    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;

    using BRASANO.MiviTia.Interfaces.Internal;

    public class AlarmGridViewModelFactory : IAlarmGridViewModelFactory
    {
        /// <summary>
        /// The registration name is the view model type's Name. Any condition other than Bool,
        /// Level or OperationLog falls back to AllAlarmGridViewModel. Because of the "as" cast, the
        /// result is null if the named registration does not implement IAlarmGridViewModel.
        /// </summary>
        public IAlarmGridViewModel Create(IUnityContainer unityContainer, AlarmConditionType condition)
        {
            IAlarmGridViewModel alarmGridViewModel = null;

            switch (condition)
            {
                case AlarmConditionType.Bool:
                    alarmGridViewModel = unityContainer.Resolve<object>(typeof(BoolAlarmGridViewModel).Name) as IAlarmGridViewModel;
                    break;
                case AlarmConditionType.Level:
                    alarmGridViewModel = unityContainer.Resolve<object>(typeof(LevelAlarmGridViewModel).Name) as IAlarmGridViewModel;
                    break;
                case AlarmConditionType.OperationLog:
                    alarmGridViewModel = unityContainer.Resolve<object>(typeof(OperationLogViewModel).Name) as IAlarmGridViewModel;
                    break;
                default:
                    alarmGridViewModel = unityContainer.Resolve<object>(typeof(AllAlarmGridViewModel).Name) as IAlarmGridViewModel;
                    break;
            }

            return alarmGridViewModel;
        }

        public IBoolAlarmGridItemViewModel CreateBoolItem(
            ITargetService service,
            IBoolAlarm alarm,
            IEventAggregator eventAggregator,
            IUndoRedoStack undoRedoStack,
            IAlarmGridViewModel alarmGridViewModel)
        {
            // Only service and eventAggregator are checked, and the exception carries no parameter
            // name. The alarm, undoRedoStack and alarmGridViewModel arguments are passed through
            // unchecked.
            if ((service == null) || (eventAggregator == null))
            {
                throw new ArgumentNullException();
            }

            return new BoolAlarmGridItemViewModel(alarm, false, service, eventAggregator, undoRedoStack, alarmGridViewModel);
        }

        public ILevelAlarmGridItemViewModel CreateLevelItem(
            ITargetService service,
            ILevelAlarm alarm,
            IEventAggregator eventAggregator,
            IUndoRedoStack undoRedoStack,
            IAlarmGridViewModel alarmGridViewModel)
        {
            // Applies the same checks as CreateBoolItem, so a null alarm, undo stack or grid view
            // model is passed on to the item unchanged.
            if ((service == null) || (eventAggregator == null))
            {
                throw new ArgumentNullException();
            }

            return new LevelAlarmGridItemViewModel(alarm, false, service, eventAggregator, undoRedoStack, alarmGridViewModel);
        }
    }
}
