/*
 * A trigger block 250 wide and 40 high that carries two bindable values, a list of conditions and
 * the condition chosen from it. It adds one Bottom connector at (20, 40) when it is created.
 */
using System.Collections;
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class KeypadTrigger : AbstractTriggerBlock
    {
        /// <summary>
        /// Both properties start as null. Only bindings or callers give them values, so until then
        /// the getters return null.
        /// </summary>
        public static readonly DependencyProperty ConditionsProperty = DependencyProperty.Register("Conditions", typeof(IEnumerable), typeof(KeypadTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedConditionProperty = DependencyProperty.Register("SelectedCondition", typeof(object), typeof(KeypadTrigger), new PropertyMetadata(null));

        static KeypadTrigger()
        {
            // Makes WPF look up a style keyed by KeypadTrigger instead of the base class's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(KeypadTrigger), new FrameworkPropertyMetadata(typeof(KeypadTrigger)));
        }

        public KeypadTrigger()
        {
            // The y of 40 puts the connector on the bottom edge, matching the Height set below.
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            Width = 250;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public IEnumerable Conditions
        {
            get { return (IEnumerable)GetValue(ConditionsProperty); }
            set { SetValue(ConditionsProperty, value); }
        }

        public object SelectedCondition
        {
            get { return GetValue(SelectedConditionProperty); }
            set { SetValue(SelectedConditionProperty, value); }
        }
    }
}
