namespace Bellero.Core.TabManagement
{
    /// <summary>The base of the view models that are neither docked nor dialogs (a panel of a tool, a part of a view).</summary>
    public abstract class ViewModelBase : BindableBase
    {
    }
}
