using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme
{
    /// <summary>
    /// Provides services to get all defined themes.
    /// </summary>
    public interface IThemeAccessService
    {
        /// <summary>
        /// Gets theme list
        /// </summary>
        /// <returns> themes</returns>
        ObservableCollection<ITheme> GetThemes();
    }
}
