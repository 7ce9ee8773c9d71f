/*
 * Shows progress reported over the event aggregator as bindable properties for a progress display.
 * The constructor subscribes to three events: begin shows the display, update copies range, value,
 * message and indeterminate flag from the published IProgressStatusService, and end collapses it.
 * Every Value set is clamped into the current Minimum..Maximum range.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Events;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows;


namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// ProgressStatusViewModel
    /// </summary>
    public class ProgressStatusViewModel : BindableBase
    {
        /// <summary>
        /// Kept only for the subscriptions made in the constructor.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        private bool isIndeterminate;

        private double maximum;

        private string message;

        private double minimum;

        private double val;

        private Visibility visible;

        /// <summary>
        /// ProgressStatusViewModel
        /// </summary>
        /// <param name="parameterEventAggregator">parameterEventAggregator</param>
        public ProgressStatusViewModel(IEventAggregator parameterEventAggregator)
        {
            if (parameterEventAggregator == null)
            {
                throw new ArgumentNullException();
            }

            this.eventAggregator = parameterEventAggregator;
            // Defaults: range 0..100, value 0, empty message, hidden and determinate until the
            // first events arrive.
            this.minimum = 0;
            this.maximum = 100;
            this.val = 0;
            this.message = string.Empty;
            this.visible = Visibility.Collapsed;
            this.isIndeterminate = false;

            this.eventAggregator.GetEvent<BeginProgressEvent>().Subscribe((IProgressStatusService e) =>
            {
                // Begin and end change only visibility; range, value and message keep their last
                // values until the next update.
                this.Visible = Visibility.Visible;
            });
            this.eventAggregator.GetEvent<UpdateProgressEvent>().Subscribe((IProgressStatusService e) =>
            {
                // Minimum and Maximum are set before Value so the clamp uses the new range: going
                // from 0..100 to 0..500 with value 300 stores 300, whereas setting Value first
                // would store 100.
                this.Minimum = e.Minimum;
                this.Maximum = e.Maximum;
                this.Value = e.Value;
                this.Message = e.Message;
                this.IsIndeterminate = e.IsIndeterminate;
            });
            this.eventAggregator.GetEvent<EndProgressEvent>().Subscribe((IProgressStatusService e) =>
            {
                this.Visible = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsIndeterminate
        /// </summary>
        public bool IsIndeterminate
        {
            get { return this.isIndeterminate; }
            set { this.SetProperty(ref this.isIndeterminate, value, "IsIndeterminate"); }
        }

        /// <summary>
        /// Gets or sets Maximum
        /// </summary>
        public double Maximum
        {
            get { return this.maximum; }
            set { this.SetProperty(ref this.maximum, value, "Maximum"); }
        }

        /// <summary>
        /// Gets or sets Message
        /// </summary>
        public string Message
        {
            get { return this.message; }
            set { this.SetProperty(ref this.message, value, "Message"); }
        }

        /// <summary>
        /// Gets or sets Minimum
        /// </summary>
        public double Minimum
        {
            get { return this.minimum; }
            set { this.SetProperty(ref this.minimum, value, "Minimum"); }
        }

        /// <summary>
        /// Gets or sets Value
        /// </summary>
        public double Value
        {
            get
            {
                return this.val;
            }

            set
            {
                // With range 0..100, setting 150 stores 100 and setting -5 stores 0; SetProperty
                // raises PropertyChanged for "Value" only when the stored value changes.
                if (this.Maximum < value)
                {
                    this.SetProperty(ref this.val, this.Maximum, "Value");
                }
                else if (value < this.Minimum)
                {
                    this.SetProperty(ref this.val, this.Minimum, "Value");
                }
                else
                {
                    this.SetProperty(ref this.val, value, "Value");
                }
            }
        }

        /// <summary>
        /// Gets or sets Visible
        /// </summary>
        public Visibility Visible
        {
            get { return this.visible; }
            set { this.SetProperty(ref this.visible, value, "Visible"); }
        }
    }
}
