/*
 * Keeps a list of favorite content names that can be added, read or removed by name.
 */
using System.Collections.Specialized;

namespace Bellero.Modules.ScreenDesign.Interfaces;

public interface ISettingsAccessService
{
	void AddFavorite(string contentsName);
	StringCollection GetFavorites();
	void RemoveFavorite(string contentsName);
}
