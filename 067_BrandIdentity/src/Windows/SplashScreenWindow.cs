/*
 * Shows a frameless, centred, topmost window sized to its content, with the product name, a 0 to
 * 100 progress bar and a message line below it. UpdateProgress clamps and stores the value on the
 * calling thread, then queues the change to the bar and text on the window's dispatcher.
 * ValueCompleted therefore reflects the latest call at once, while the display catches up once the
 * dispatcher runs the queued work.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JaldeMex.BrandIdentity.Windows
{
    /// <summary>
    /// The brand's splash screen: product name, a progress bar and its text, centred without a frame. Updates may come
    /// from any thread; they are shown on the window's own.
    /// </summary>
    public class SplashScreenWindow : Window, IProgressInfo
    {
        private readonly ProgressBar _progressBar = new ProgressBar { Minimum = 0, Maximum = 100, Height = 6, Margin = new Thickness(0, 16, 0, 4) };
        private readonly TextBlock _message = new TextBlock { Foreground = Brushes.Gray };
        private double _valueCompleted;

        public SplashScreenWindow(string productName, string message)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Topmost = true;
            SizeToContent = SizeToContent.WidthAndHeight;
            _message.Text = message;
            Content = new Border
            {
                Padding = new Thickness(32),
                MinWidth = 420,
                Background = Brushes.White,
                BorderBrush = Brushes.LightGray,
                BorderThickness = new Thickness(1),
                Child = new StackPanel
                {
                    Children =
                    {
                        new TextBlock { Text = productName, FontSize = 24 },
                        _progressBar,
                        _message
                    }
                }
            };
        }

        public double ValueCompleted => _valueCompleted;

        /// <summary>Values are kept within 0 to 100.</summary>
        public void UpdateProgress(double valueCompleted, string message)
        {
            // Clamping keeps the bar within its range: 130 becomes 100 and -5 becomes 0.
            _valueCompleted = Math.Max(0, Math.Min(100, valueCompleted));
            // Copying into a local makes the queued action show this call's value, even if a later
            // call changes the field before it runs.
            var value = _valueCompleted;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _progressBar.Value = value;
                // A null message keeps the previous text, so a caller can move only the bar.
                if (message != null)
                {
                    _message.Text = message;
                }
            }));
        }
    }
}
