namespace Bellero.Core.TabManagement
{
    /// <summary>The base of the view models that are parts of a tab (menus, tool chests, choices): property change notification.</summary>
    public abstract class ViewModelBase : BindableBase
    {
    }
}
