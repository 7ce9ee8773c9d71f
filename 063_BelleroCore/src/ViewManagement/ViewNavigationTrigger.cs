namespace Bellero.Core.ViewManagement
{
    /// <summary>The view whose navigation selects objects in an editor and shows their properties.</summary>
    public enum ViewNavigationTrigger
    {
        /// <summary>The layer browser, which lists a screen's objects (a hidden one picked there is shown).</summary>
        LayerBrowser
    }
}
