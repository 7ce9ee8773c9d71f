#region Using Directives

using System.Windows.Input;
using BRASANO.MiviTia.Interfaces;

#endregion

namespace Bellero.Infrastructure.Interfaces.GlobalView
{
    /// <summary>
    /// A view that can be registered with the global views collection and opened through
    /// InvokeViewCommand.
    /// </summary>
    public interface IGlobalView
    {
        #region Properties

        /// <summary>
        /// Command to invoke the global view
        /// </summary>
        ICommand InvokeViewCommand { get; set; }

        /// <summary>
        /// Gets the view display name.
        /// </summary>
        /// <value>The name of the view.</value>
        string ViewDisplayName { get; }

        /// <summary>
        /// Unique indentifier for the view.
        /// </summary>
        string ViewKey { get; set; }

        /// <summary>
        /// Localization key for UI Input Language
        /// </summary>
        string LocalizationKey { get; set; }
        #endregion Properties

        #region methods

        /// <summary>
        /// Called when the UI language changes so ViewDisplayName can be read again through
        /// LocalizationKey.
        /// </summary>
        void OnLanguageChanged();

        #endregion
    }
}
