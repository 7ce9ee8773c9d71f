/*
 * Bindable base exposing IsViewFocused; TryFocusMe sets it false then true so a change
 * notification fires even when it is already true.
 */
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Infrastructure.Helpers
{
    public class FocusableBindableBase : BindableBase
    {
        private bool _isFocused;

        public bool IsViewFocused
        {
            get => _isFocused;
            set => SetProperty(ref _isFocused, value);
        }

        protected void TryFocusMe()
        {
            IsViewFocused = false;
            IsViewFocused = true;
        }
    }
}
