namespace Bellero.Core.TabManagement
{
    /// <summary>The base of the view models that are neither docked nor dialogs (a panel of a tool, a part of a view).</summary>
    public abstract class ViewModelBase : BindableBase
    {
        private int _busyCount;

        /// <summary>Whether a job of the view model runs (one that <see cref="EnterBusy"/> started and has not ended).</summary>
        public bool IsBusy => _busyCount > 0;

        /// <summary>Marks the view model busy until the result is disposed.</summary>
        public System.IDisposable EnterBusy()
        {
            _busyCount++;
            RaisePropertyChanged(nameof(IsBusy));
            return new BusyScope(this);
        }

        private sealed class BusyScope : System.IDisposable
        {
            private ViewModelBase _owner;

            public BusyScope(ViewModelBase owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                if (_owner == null)
                {
                    return;
                }

                _owner._busyCount--;
                _owner.RaisePropertyChanged(nameof(IsBusy));
                _owner = null;
            }
        }
    }
}
