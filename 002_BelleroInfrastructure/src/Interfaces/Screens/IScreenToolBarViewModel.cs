#region Using Directives

using Bellero.SharedInterfaces.Defines;

#endregion

namespace Bellero.Infrastructure.Interfaces.Screens
{
    /// <summary>
    /// Toolbar of the screen designer, sharing its zoom bar.
    /// </summary>
    public interface IScreenToolBarViewModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the current type of the screen.
        /// </summary>
        /// <value>The type of the current screen.</value>
        ScreenTypes CurrentScreenType { get; set; }

        /// <summary>
        /// Gets or sets the zoom bar view model.
        /// </summary>
        /// <value>The zoom bar view model.</value>
        IZoomBarViewModel ZoomBarViewModel { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Start with the dispose of the active viewmodel
        /// </summary>
        void StartDispose(string title);

        #endregion
    }
}
