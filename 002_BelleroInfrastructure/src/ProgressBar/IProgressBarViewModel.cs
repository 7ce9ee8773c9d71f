#region Using Directives

using Microsoft.Practices.Prism.Commands;
using System.Windows;

#endregion

namespace Bellero.Infrastructure.ProgressBar
{
    /// <summary>
    /// Defines the methodes from the ProgressBarviewmodel
    /// </summary>
    public interface IProgressBarViewModel
    {
        #region Properties

        /// <summary>
        /// Whether the running work may be cancelled; goes together with CancelCommand and
        /// IsCancelVisible.
        /// </summary>
        bool CanCancel { get; set; }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the is cancel visible.
        /// </summary>
        /// <value>The is cancel visible.</value>
        Visibility IsCancelVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is indeterminate.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is indeterminate; otherwise, <c>false</c>.
        /// </value>
        bool IsIndeterminate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is open.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </value>
        bool IsOpen { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is value text visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is value text visible; otherwise, <c>false</c>.
        /// </value>
        bool IsValueTextVisible { get; set; }

        /// <summary>
        /// Gets or sets the progress bar parameter.
        /// </summary>
        /// <value>The progress bar parameter.</value>
        ProgressBarParameter ProgressBarParameter { get; set; }

        /// <summary>
        /// Gets or sets the color of the progress.
        /// </summary>
        /// <value>The color of the progress.</value>
        string ProgressBrush { get; set; }

        /// <summary>
        /// Window that hosts the bar; read only, it belongs to the view model.
        /// </summary>
        Window ProgressWindow { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [show popup].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show popup]; otherwise, <c>false</c>.
        /// </value>
        bool ShowPopup { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        int Value { get; set; }

        #endregion Properties

        #region Methodes

        /// <summary>
        /// Closes the bar. Callers should call it once the work ends, also after errors or
        /// cancellation, or the bar stays open.
        /// </summary>
        void HideProgressBar();

        /// <summary>
        /// Shows the progress bar.
        /// </summary>
        /// <param name="showInstantly">if set to <c>true</c> [show instantly].</param>
        void ShowProgressBar(bool showInstantly = false);

        /// <summary>
        /// Updates the progress.
        /// </summary>
        /// <param name="args">The <see cref="ProgressBarParameter"/> instance containing the event data.</param>
        void UpdateProgress(ProgressBarParameter args);

        #endregion Methodes
    }
}
