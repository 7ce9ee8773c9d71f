/*
 * Runs actions on the WPF application's dispatcher thread at Background priority. Invoke blocks
 * the caller until the action has run, and InvokeAsync queues it and returns at once.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Bellero.Infrastructure.Interfaces.Services;

namespace Bellero.Infrastructure.Services
{
    public class BackgroundDispatcher : IDispatcher
    {
        public void Invoke(Action action)
        {
            Application.Current.Dispatcher.Invoke(action, DispatcherPriority.Background);
        }

        public void InvokeAsync(Action action)
        {
            Application.Current.Dispatcher.InvokeAsync(action, DispatcherPriority.Background);
        }
    }
}
