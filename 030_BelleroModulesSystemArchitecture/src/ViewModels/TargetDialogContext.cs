using Bellero.Core.ApplicationServices;
using Domain.Core.SystemArchitecture;
using Bellero.Core;
using Bellero.Core.Localization;
using System.Windows;


namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>
    /// Represents the DialogContext used by TargetChangePopupContentViewModel.
    /// This includes the Series, Model, Resolution and ScreenOrientation information
    /// selected by user.
    /// </summary>
    public class TargetDialogContext : DialogContext
    {
        /// <summary>
        /// Internal series and model names, not display names.
        /// </summary>
        public string Series { get; set; }
        public string Model { get; set; }
        /// <summary>
        /// Chosen resolution with IsPortrait already set from the orientation.
        /// </summary>
        public TargetResolution Resolution { get; set; }
    }
}
