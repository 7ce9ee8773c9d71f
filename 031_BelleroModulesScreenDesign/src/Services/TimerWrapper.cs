/*
 * Runs a callback repeatedly on the creating thread's dispatcher for script code: call SetCallback
 * and SetInterval in milliseconds, then start; each tick invokes the callback, ignoring its
 * result, until stop.
 */
using System;
using System.Windows.Threading;

namespace Bellero.Modules.ScreenDesign.Services
{
    public class TimerWrapper
    {
        private Func<object> m_callback;
        private DispatcherTimer m_timer;

        public TimerWrapper()
        {
            m_timer = new DispatcherTimer(DispatcherPriority.Normal);
            m_timer.Tick += tick;
        }

        public void SetCallback(Func<object> callback)
        {
            m_callback = callback;
        }

        public void SetInterval(dynamic duration)
        {
            m_timer.Interval = TimeSpan.FromMilliseconds(duration);
        }

        public void start()
        {
            m_timer.Start();
        }

        public void stop()
        {
            m_timer.Stop();
        }

        private void tick(object sender, EventArgs e)
        {
            // Starting before SetCallback leaves the callback null, so the first tick throws.
            m_callback();
        }
    }
}
