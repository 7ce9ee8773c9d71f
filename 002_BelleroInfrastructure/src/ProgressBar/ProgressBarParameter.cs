/*
 * Settings for ProgressBarViewModel; assigning one to its ProgressBarParameter property copies the
 * display fields, while UpdateProgress reads Value, Message, ProgressBrush and AutomaticClosed.
 */
using System.Windows;

namespace Bellero.Infrastructure.ProgressBar
{
    public class ProgressBarParameter
    {
        /// <summary>
        /// When true, UpdateProgress hides the bar at a value of 100 or more.
        /// </summary>
        public bool AutomaticClosed { get; set; } = true;
        public bool CanCancel { get; set; } = true;
        public Visibility IsCancelVisible { get; set; }
        public bool IsIndeterminate { get; set; }
        public bool IsOpen { get; set; }
        public bool IsValueTextVisible { get; set; }
        public string Message { get; set; }
        public string ProgressBrush { get; set; }
        public string Title { get; set; }
        public int Value { get; set; }
    }
}
