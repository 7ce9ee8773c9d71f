namespace Bellero.Core
{
    /// <summary>
    /// Base of the designer's view models: property change notification (SetProperty, RaisePropertyChanged).
    /// </summary>
    public abstract class BindableBase : Prism.Mvvm.BindableBase
    {
    }
}
