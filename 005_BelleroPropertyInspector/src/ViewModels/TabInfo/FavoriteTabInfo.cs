namespace Bellero.PropertyInspector.ViewModels.TabInfo
{
    /// <summary>
    /// Resposible for holding structure / array type item Favorite(Tab info) related data
    /// </summary>
    public class FavoriteTabInfo : FirstLevelTabInfo
    {
        /// <summary>
        /// Favorite tab; adds nothing to a first level tab.
        /// </summary>
        public FavoriteTabInfo()
        {

        }
    }

}
