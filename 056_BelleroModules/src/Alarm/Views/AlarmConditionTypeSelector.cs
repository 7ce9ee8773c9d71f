/*
 * Picks the grid template for an alarm view model by its runtime type, with the all-conditions
 * template as the fallback.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.Modules.Alarm.ViewModels;

namespace Bellero.Modules.Alarm.Views
{
    public class AlarmConditionTypeSelector : DataTemplateSelector
    {
        public DataTemplate AllAlarmConditionTemplate { get; set; }
        public DataTemplate BoolConditionTemplate { get; set; }
        public DataTemplate LevelConditionTemplate { get; set; }
        public DataTemplate OperationLogTemplate { get; set; }

        /// <summary>
        /// The type checks run in order. Any other item, including null, gets
        /// AllAlarmConditionTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is BoolAlarmGridViewModel)
            {
                return BoolConditionTemplate;
            }

            if (item is LevelAlarmGridViewModel)
            {
                return LevelConditionTemplate;
            }

            if (item is OperationLogViewModel)
            {
                return OperationLogTemplate;
            }

            return AllAlarmConditionTemplate;
        }
    }
}
