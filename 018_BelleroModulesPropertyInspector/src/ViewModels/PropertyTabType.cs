namespace Bellero.Modules.PropertyInspector.ViewModels
{
    /// <summary>
    /// The kind of a tab of the property inspector: a category tab of either level, or one of the
    /// fixed tabs (all properties, favorites, bindings, search results).
    /// </summary>
    public enum PropertyTabType
    {
        All,
        FirstLevel,
        SecondLevel,
        Favorites,
        Binding,
        SearchResults,
    }
}
