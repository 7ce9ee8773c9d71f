using System;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    /// <summary>
    /// Menu entry for the security level marker. Like direct text, it sets no command and no
    /// selector content, so both are null.
    /// </summary>
    public class SecurityLevelMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// This static brush is shared by all instances. Changing it changes the accent of every
        /// security level entry.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromRgb(211, 211, 211));
        #endregion

        #region Constructors

        public SecurityLevelMenuItemViewModel()
        {
            // The localized name is taken at construction and only refreshed through
            // UpdateDisplayName.
            Name = GetMarkerName();
        }
        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets Name.
        /// </summary>
        /// <value>
        ///     The give name.
        /// </value>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged(() => Name);
            }
        }

        /// <summary>
        ///     Gets Notified.
        /// </summary>
        /// <value>
        ///     The notified.
        /// </value>
        public ICommand Notified { get; }

        /// <summary>
        ///     Gets the accent brush for the menu item
        /// </summary>
        /// <value>
        ///     The give accent brush.
        /// </value>
        public Brush AccentBrush { get; } = accentBrush;

        /// <summary>
        ///     Gets Type.
        /// </summary>
        /// <value>
        ///     The give type.
        /// </value>
        public string Type { get; } = "SecurityLevel";

        #endregion

        #region Public_Methods

        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Resets Name so that the UI gets a change notification in the current language.
            Name = GetMarkerName();
        }

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // This key lives in the property inspector resources. If the lookup gives null, the
            // name falls back to "SecurityLevel".
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly
                                                              + "SECURITYLEVEL") ?? Type;

            return markerName;
        }

        #endregion

        /// <summary>
        ///     Gets the selector dialog window content.
        /// </summary>
        /// <value>
        ///     The selector dialog window content.
        /// </value>
        public object SelectorDialogWindowContent { get; }
    }
}
