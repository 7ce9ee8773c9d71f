using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme
{
    /// <summary>
    /// Defines members for the theme manager
    /// </summary>
    public interface IThemeManager : IDictionarySerializer
    {
        /// <summary>
        /// Gets or sets the selected theme
        /// </summary>
        ITheme SelectedTheme { get; set; }

        /// <summary>
        /// Gets the themes
        /// </summary>
        ObservableCollection<ITheme> Themes { get; }

        /// <summary>
        /// Refreshes the themes
        /// </summary>
        void Refresh();

        /// <summary>
        /// Initialize the theme data
        /// </summary>
        /// <param name="data">theme data</param>
        void InitializeData(IList<object> data);
    }
}
