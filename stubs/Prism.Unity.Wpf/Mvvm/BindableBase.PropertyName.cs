// Stand-in for Prism 7's MVVM helpers (Prism.Mvvm): the notification by property name that view models call.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract partial class BindableBase
    {
        /// <summary>Raises <see cref="PropertyChanged"/> for the named property (the caller's own name when left out).</summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }
}
