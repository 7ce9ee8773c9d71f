/*
 * Keeps the favorite content names in the application's user settings. Add and remove ignore null
 * or empty names and check membership first, so adding never duplicates a name and removing an
 * absent one does nothing; the settings are saved immediately after each real change.
 */
using System.Collections.Specialized;
using Bellero.Modules.ScreenDesign.Interfaces;

namespace Bellero.Modules.ScreenDesign.Services
{
    public class SettingsAccessService : ISettingsAccessService
    {
        public void AddFavorite(string contentsName)
        {
            if (string.IsNullOrEmpty(contentsName))
            {
                return;
            }

            if (!GetFavorites().Contains(contentsName))
            {
                Properties.Settings.Default.favoriteTypes.Add(contentsName);
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Both AddFavorite and RemoveFavorite use this for their membership check.
        /// </summary>
        public StringCollection GetFavorites()
        {
            return Properties.Settings.Default.favoriteTypes;
        }

        public void RemoveFavorite(string contentsName)
        {
            if (string.IsNullOrEmpty(contentsName))
            {
                return;
            }
            
            if (GetFavorites().Contains(contentsName))
            {
                Properties.Settings.Default.favoriteTypes.Remove(contentsName);
                Properties.Settings.Default.Save();
            }
        }
    }
}
