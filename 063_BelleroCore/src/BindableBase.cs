namespace Bellero.Core
{
    /// <summary>
    /// Base of the designer's view models: property change notification (SetProperty, RaisePropertyChanged).
    /// </summary>
    public abstract class BindableBase : Prism.Mvvm.BindableBase
    {
        /// <summary>Tells the bindings that <paramref name="propertyName"/> changed.</summary>
        protected void OnPropertyChanged(string propertyName) => RaisePropertyChanged(propertyName);
    }
}
