using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.BrandIdentity.Controls
{
    /// <summary>
    /// Shows its content with the status of the action it stands for (a copy that succeeded); its look for each status
    /// comes from the template of the theme.
    /// </summary>
    public class StatusControl : ContentControl
    {
        /// <summary>The status of the action.</summary>
        public enum ControlStatus
        {
            None,
            Success
        }

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register(nameof(Status), typeof(ControlStatus), typeof(StatusControl), new FrameworkPropertyMetadata(ControlStatus.None));

        static StatusControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusControl), new FrameworkPropertyMetadata(typeof(StatusControl)));
        }

        public ControlStatus Status
        {
            get => (ControlStatus)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }
    }
}
