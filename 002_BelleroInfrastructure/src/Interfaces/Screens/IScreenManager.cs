#region USING DIRECTIVES

using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

#endregion

namespace Bellero.Infrastructure.Interfaces.Screens
{
    /// <summary>
    /// Summary description for IScreenManager .
    /// </summary>
    public interface IScreenManager
    {
        #region PROPERTIES

        /// <summary>
        /// Gets the screens.
        /// </summary>
        /// <value>
        /// The screens.
        /// </value>
        ObservableCollection<IScreenModel> Screens { get; }

        #endregion PROPERTIES
    }
}
