namespace Bellero.Modules.Alarm.ViewModels
{
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.ViewModels;

    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;

    using BRASANO.BRASANOCore.Interfaces.Internal;

    /// <summary>
    /// Creates alarm grid view models for a condition type, and the item view models for bool and
    /// level alarms that live inside those grids. Create resolves grids from the given container by
    /// registration name and can return null when a registration is missing or does not implement
    /// IAlarmGridViewModel. The item methods reject a null service or event aggregator with
    /// ArgumentNullException, and every item they return starts with its second constructor flag
    /// false.
    /// </summary>
    public interface IAlarmGridViewModelFactory
    {
        #region Public Methods and Operators

        /// <summary>
        /// Creates alarm grid view model.
        /// </summary>
        /// <param name="unityContainer"> The unity container. </param>
        /// <param name="condition"> The condition. </param>
        /// <returns> Created AlarmGridViewModel object. </returns>
        IAlarmGridViewModel Create(IUnityContainer unityContainer, AlarmConditionType condition);

        /// <summary>
        /// Creates bool alarm grid item view model.
        /// </summary>
        /// <param name="service"> The target service. </param>
        /// <param name="alarm"> The alarm model. </param>
        /// <param name="eventAggregator"> The event aggregator. </param>
        /// <param name="undoRedoStack"> The undo redo stack. </param>
        /// <param name="alarmGridViewModel"> The alarm grid view model. </param>
        /// <returns> Created BoolAlarmGridItemViewModel object. </returns>
        IBoolAlarmGridItemViewModel CreateBoolItem(
            ITargetService service, 
            IBoolAlarm alarm, 
            IEventAggregator eventAggregator, 
            IUndoRedoStack undoRedoStack, 
            IAlarmGridViewModel alarmGridViewModel);

        /// <summary>
        /// Creates level alarm grid item view model.
        /// </summary>
        /// <param name="service"> The target service. </param>
        /// <param name="alarm"> The alarm model. </param>
        /// <param name="eventAggregator"> The event aggregator. </param>
        /// <param name="undoRedoStack"> The undo redo stack. </param>
        /// <param name="alarmGridViewModel"> The alarm grid view model. </param>
        /// <returns> Created LevelAlarmGridItemViewModel object. </returns>
        ILevelAlarmGridItemViewModel CreateLevelItem(
            ITargetService service, 
            ILevelAlarm alarm, 
            IEventAggregator eventAggregator, 
            IUndoRedoStack undoRedoStack, 
            IAlarmGridViewModel alarmGridViewModel);

        #endregion
    }
}
