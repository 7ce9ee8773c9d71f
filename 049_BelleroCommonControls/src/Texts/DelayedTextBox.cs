using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Bellero.CommonControls.Texts
{
    /// <summary>
    /// Text box that hands its text to its binding only once the user stopped typing for <see cref="Delay"/>
    /// milliseconds (a search box filters once, not at each key).
    /// </summary>
    public class DelayedTextBox : TextBox
    {
        public static readonly DependencyProperty DelayProperty =
            DependencyProperty.Register("Delay", typeof(int), typeof(DelayedTextBox), new PropertyMetadata(500));

        private readonly DispatcherTimer _timer;

        public DelayedTextBox()
        {
            _timer = new DispatcherTimer();
            _timer.Tick += (sender, e) =>
            {
                _timer.Stop();
                GetBindingExpression(TextProperty)?.UpdateSource();
            };
        }

        public int Delay
        {
            get => (int)GetValue(DelayProperty);
            set => SetValue(DelayProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            _timer.Stop();
            _timer.Interval = TimeSpan.FromMilliseconds(Delay);
            _timer.Start();
        }
    }
}
