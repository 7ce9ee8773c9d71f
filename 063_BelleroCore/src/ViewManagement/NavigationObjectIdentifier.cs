namespace Bellero.Core.ViewManagement
{
    /// <summary>Names the object that a view opened by navigation shows first (handed on to the view untouched).</summary>
    public class NavigationObjectIdentifier
    {
    }

    /// <summary>The key of a view created on demand for one object; its view and view model are disposed when it closes.</summary>
    public class DynamicViewCompositionKey : ViewCompositionKey
    {
        public DynamicViewCompositionKey(string viewKey, string viewModelKey)
            : base(viewKey, viewModelKey)
        {
        }
    }
}
