namespace Bellero.PropertyInspector
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.PropertyInspector.Properties;
    using Bellero.Utilities;

    /// <summary>
    /// Custom class for Favorites store
    /// </summary>
    public sealed class FavoritesStore
    {
        /// <summary>
        /// The maximum limit
        /// </summary>
        private const int MAXIMUMLIMIT = 20;

        /// <summary>
        /// The singleton instance
        /// </summary>
        private static readonly FavoritesStore instance = new FavoritesStore();

        /// <summary>
        /// The favorites count list
        /// </summary>
        private Dictionary<string, object> favoriteCountList;

        /// <summary>
        /// The favorite items
        /// </summary>
        private Dictionary<string, object> favoriteItems;

        /// <summary>
        /// Prevents a default instance of the <see cref="FavoritesStore"/> class from being created
        /// </summary>
        private FavoritesStore()
        {
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static FavoritesStore Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Determines whether more favorites can be added for the given type
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>True if the favorites limit for the type is not reached</returns>
        public bool CanAddFavorites(string type)
        {
            int favoriteCountPerType = 0;
            this.LoadFavoritesList();

            // When the type has no stored count, it counts as 0, so adding is allowed.
            if (this.favoriteCountList?.Count > 0 && this.favoriteCountList.ContainsKey(type))
            {
                // The count is stored as JSON and may come back as a number or as a string, so it
                // is parsed from its text form.
                favoriteCountPerType = int.Parse(this.favoriteCountList[type].ToString(), CultureInfo.CurrentCulture);
            }

            return favoriteCountPerType < MAXIMUMLIMIT;
        }

        /// <summary>
        /// Gets the favorite properties for given particular type
        /// </summary>
        /// <param name="objectType">The objectType.</param>
        /// <returns>Favorite Properties Collection</returns>
        public IEnumerable<object> GetFavoriteProperties(string objectType)
        {
            this.LoadFavoritesList();
            if (!string.IsNullOrEmpty(objectType) && this.favoriteItems != null && this.favoriteItems.ContainsKey(objectType))
            {
                // Returns null when the stored entry did not deserialize as a List of objects.
                return this.favoriteItems[objectType] as List<object>;
            }

            return null;
        }

        /// <summary>
        /// Gets the favorites list.
        /// </summary>
        /// <returns>Dictionary</returns>
        public Dictionary<string, object> GetFavoritesList()
        {
            this.LoadFavoritesList();
            return this.favoriteItems;
        }

        /// <summary>
        /// Gets the favorites maximum count list.
        /// </summary>
        /// <returns>Dictionary with maximum count</returns>
        public Dictionary<string, object> GetFavoritesMaxCountList()
        {
            this.LoadFavoritesList();
            return this.favoriteCountList;
        }

        /// <summary>
        /// Saves the favorites.
        /// </summary>
        public void SaveFavorites()
        {
            // save favorite items
            var serFav = JsonHelper.Serialize(this.favoriteItems, false);
            // Both dictionaries are written to user settings and saved together. A null dictionary
            // is serialized as it stands.
            Settings.Default.FavoriteProperties = serFav;

            // save favorite count
            var serFavCount = JsonHelper.Serialize(this.favoriteCountList, false);
            Settings.Default.FavoriteCountPerType = serFavCount;

            Settings.Default.Save();
        }

        /// <summary>
        /// Deserializes the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="input">The input.</param>
        /// <returns>Returns true for valid Input</returns>
        private bool Deserialize(ref Dictionary<string, object> list, string input)
        {
            var deserialized = JsonHelper.Deserialize(input);
            if (deserialized is Dictionary<string, object>)
            {
                list = deserialized as Dictionary<string, object>;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the favorites list.
        /// </summary>
        private void LoadFavoritesList()
        {
            this.LoadListFromSettings(
                ref this.favoriteItems,
                Settings.Default.FavoriteProperties,
                "FavoriteProperties");

            this.LoadListFromSettings(
                ref this.favoriteCountList,
                Settings.Default.FavoriteCountPerType,
                "FavoriteCountPerType");
        }

        private void LoadListFromSettings(ref Dictionary<string, object> list, string input, string propertyName)
        {
            // A list is loaded only once. After that, the in-memory dictionary is the source of
            // truth, and later changes to the settings are not re-read.
            if (list == null)
            {
                if (string.IsNullOrEmpty(input))
                {
                    list = new Dictionary<string, object>();
                }
                else
                {
                    // Input that does not form a JSON object falls back to the setting's declared
                    // default. If that also fails, the list stays null.
                    if (!this.Deserialize(ref list, input))
                    {
                        if (Settings.Default != null && Settings.Default.Properties != null && Settings.Default.Properties[propertyName] != null && Settings.Default.Properties[propertyName].DefaultValue != null)
                        {
                            this.Deserialize(ref list, Settings.Default.Properties[propertyName].DefaultValue.ToString());
                        }
                    }
                }
            }
        }
    }
}
