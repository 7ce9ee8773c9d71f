namespace Bellero.Core.ViewManagement
{
    /// <summary>Opens the view of an object that a list (cross references, feedback zone) points at.</summary>
    public interface IJumpToObjectNavigationManager
    {
        /// <summary>Opens the editor of the object and selects it there.</summary>
        void NavigateToObject(Bellero.Core.Events.NavigationObjectIdentifier objectIdentifier);
    }
}
