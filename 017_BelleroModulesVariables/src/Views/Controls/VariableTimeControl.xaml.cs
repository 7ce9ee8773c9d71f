/*
 * Edits a duration string of the form "days HH:mm:ss", defaulting to "0 00:00:00", through a day
 * spinner and a time picker. On load, TimeValue is split at the space and parsed into the two
 * controls. After that, each control's ValueChanged handler rebuilds TimeValue from both controls.
 * It uses SetCurrentValue, so a binding on TimeValue stays in place. Parsing and formatting use
 * the invariant culture.
 */
namespace Bellero.Modules.Variables.Views.Controls
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using Bellero.Infrastructure.Helpers;
    using Xceed.Wpf.Toolkit;

    /// <summary>
    /// Interaction logic for VariableTimeControl.xaml
    /// </summary>
    public partial class VariableTimeControl : UserControl
    {
        #region Properties

        public static readonly DependencyProperty TimeValueProperty = DependencyProperty.Register("TimeValue", typeof(string), typeof(VariableTimeControl), new PropertyMetadata("0 00:00:00"));

        public string TimeValue
        {
            get => (string)GetValue(TimeValueProperty);
            set => SetValue(TimeValueProperty, value);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTimeControl"/> class.
        /// </summary>
        public VariableTimeControl()
        {
            this.InitializeComponent();
            // These defaults hold when TimeValue is "0", because the Loaded handler returns early
            // in that case.
            this.dayControl.Value = 0;
            this.timeControl.Value = DateTime.Parse("00:00:00", CultureInfo.InvariantCulture);
            this.Loaded += this.VariableTimeControl_Loaded;
        }

        private void VariableTimeControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.TimeValue == "0")
            {
                return;
            }

            var valueSplit = this.TimeValue.Split(' ');

            // For example, "2 13:45:10" gives day 2 and time 13:45:10. A non-numeric first part
            // resets the day to 0.
            if (valueSplit.Length > 0 && int.TryParse(valueSplit[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var day))
            {
                this.dayControl.Value = day;
            }
            else
            {
                this.dayControl.Value = 0;
            }

            if (valueSplit.Length > 1 && DateTime.TryParse(valueSplit[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
            {
                this.timeControl.Value = time;
            }
            else
            {
                // new DateTime() shows 00:00:00, but it equals DateTime.MinValue, which the time
                // handler below does not write back.
                this.timeControl.Value = new DateTime();
            }
        }

        private void DayControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.timeControl.Value != null && e.NewValue != null)
            {
                var time = this.timeControl.Value.Value;
                // Only the clock part of the picker's value is kept; for example, day 3 with 08:05
                // gives "3 08:05:00".
                this.SetCurrentValue(TimeValueProperty, e.NewValue + " " + time.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
            }
        }

        private void TimeControl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.dayControl.Value != null && e.NewValue != null)
            {
                DateTime time;
                if (e.NewValue is DateTime)
                {
                    time = (DateTime)e.NewValue;
                }
                else
                {
                    // If parsing fails, time is left at DateTime.MinValue.
                    DateTime.TryParse(e.NewValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
                }

                // Any time equal to DateTime.MinValue, whether from a failed parse or an unset
                // picker, leaves TimeValue unchanged.
                if (time != DateTime.MinValue)
                {
                    this.SetCurrentValue(TimeValueProperty, this.dayControl.Value + " " + time.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
