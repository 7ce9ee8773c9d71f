using System.Windows.Input;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    /// <summary>
    /// Menu entry that marks a property as taking direct text. It builds no Notified command and no
    /// selector content, so both stay null.
    /// </summary>
    public class DirectTextMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// One brush is shared by every instance, because the field is static and AccentBrush
        /// returns that same object.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        #endregion

        #region Constructors

        public DirectTextMenuItemViewModel()
        {
            // The name is resolved once here, so a language change only shows after
            // UpdateDisplayName is called.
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
        public string Type { get; } = "DirectText";

        #endregion

        #region Public_Methods

        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Re-reads the localized name so that bound labels pick up a language change through
            // the Name change notification.
            Name = GetMarkerName();
        }

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // When the resource key has no localized value, the Type string "DirectText" is shown
            // as the entry name instead.
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly
                      + "PI_DIRECTTEXT") ?? Type;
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
