using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Bellero.UI.Shared.Helpers
{
    /// <summary>
    /// Runs a method on the dispatcher of the thread that created the invoker once no newer call came within the delay:
    /// of calls in quick succession only the last one runs.
    /// </summary>
    public class DelayedMethodInvoker
    {
        private readonly TimeSpan _delay;
        private readonly DispatcherPriority _priority;
        private int _generation;

        public DelayedMethodInvoker(int delayInMilliseconds, DispatcherPriority priority)
        {
            _delay = TimeSpan.FromMilliseconds(delayInMilliseconds);
            _priority = priority;
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Dispatcher Dispatcher { get; }

        /// <summary>Runs <paramref name="method"/> after the delay unless another call comes first; completes when it ran or was dropped.</summary>
        public async Task InvokeDelayed(Func<Task> method)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            var generation = ++_generation;
            await Task.Delay(_delay).ConfigureAwait(true);
            if (generation != _generation)
            {
                return;
            }

            await await Dispatcher.InvokeAsync(method, _priority);
        }

        /// <summary>Drops the call that waits for its delay, if any.</summary>
        public void Cancel()
        {
            _generation++;
        }

        /// <summary>Runs <paramref name="method"/> (one that is done when it returns) after the delay unless another call comes first.</summary>
        public Task InvokeDelayed(Action method)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            return InvokeDelayed(() =>
            {
                method();
                return Task.CompletedTask;
            });
        }
    }
}
