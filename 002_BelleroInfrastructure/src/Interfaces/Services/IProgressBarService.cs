#region Using Directives

#endregion

namespace Bellero.Infrastructure.Interfaces.Services
{
    /// <summary>
    /// Defines the methodes to use the progressbar
    /// </summary>
    public interface IProgressBarService
    {
        #region Methods

        /// <summary>
        /// Shows the progress bar.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        /// <param name="isShowDialog">if set to <c>true</c> [is show dialog].</param>
        void ShowProgressBar(ViewInfo viewInfo, bool isShowDialog = true);

        #endregion Methods
    }
}
