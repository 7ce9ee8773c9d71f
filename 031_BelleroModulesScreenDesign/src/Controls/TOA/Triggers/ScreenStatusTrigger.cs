/*
 * A trigger block 240 wide and 40 high that carries four bindable values: a conditions list, a
 * screens list and the item chosen from each. Its only connector sits on the bottom edge at (20,
 * 40). All four are plain dependency properties with no change callbacks or coercion, so nothing
 * here checks that a selection belongs to its list.
 */
using System.Collections;
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class ScreenStatusTrigger : AbstractTriggerBlock
    {
        /// <summary>
        /// All four properties default to null and get values only from bindings or callers. Until
        /// then the list getters return null, not an empty sequence.
        /// </summary>
        public static readonly DependencyProperty ConditionsProperty = DependencyProperty.Register("Conditions", typeof(IEnumerable), typeof(ScreenStatusTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty ScreensProperty = DependencyProperty.Register("Screens", typeof(IEnumerable), typeof(ScreenStatusTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedConditionProperty = DependencyProperty.Register("SelectedCondition", typeof(object), typeof(ScreenStatusTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedScreenProperty = DependencyProperty.Register("SelectedScreen", typeof(object), typeof(ScreenStatusTrigger), new PropertyMetadata(null));

        static ScreenStatusTrigger()
        {
            // Makes WPF look up a style keyed by this type instead of the base class's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScreenStatusTrigger), new FrameworkPropertyMetadata(typeof(ScreenStatusTrigger)));
        }

        public ScreenStatusTrigger()
        {
            // The connector's y of 40 matches the Height set below, putting it on the bottom edge.
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            Width = 240;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public IEnumerable Conditions
        {
            get { return (IEnumerable)GetValue(ConditionsProperty); }
            set { SetValue(ConditionsProperty, value); }
        }

        public IEnumerable Screens
        {
            get { return (IEnumerable)GetValue(ScreensProperty); }
            set { SetValue(ScreensProperty, value); }
        }

        public object SelectedCondition
        {
            get { return GetValue(SelectedConditionProperty); }
            set { SetValue(SelectedConditionProperty, value); }
        }

        public object SelectedScreen
        {
            get { return GetValue(SelectedScreenProperty); }
            set { SetValue(SelectedScreenProperty, value); }
        }
    }
}
