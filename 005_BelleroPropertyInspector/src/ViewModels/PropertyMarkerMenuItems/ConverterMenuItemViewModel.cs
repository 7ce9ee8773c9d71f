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
    /// Menu entry for the converter marker. It sets no Notified command, so choosing it runs
    /// nothing from this class.
    /// </summary>
    public class ConverterMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// The brush is static and shared by all converter entries.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromRgb(227, 127, 0));
        #endregion

        #region Constructors

        public ConverterMenuItemViewModel()
        {
            // Name is set once at construction. Call UpdateDisplayName when the UI culture
            // changes.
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
        public string Type { get; } = "Converter";

        #endregion

        #region Public_Methods

        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Reloads the localized name and raises the change notification for Name.
            Name = GetMarkerName();
        }

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // This key is read from the converter resources, not the property inspector ones. A
            // missing value falls back to "Converter".
            string markerName =
                LocExtension.GetLocalizedValue<string>(Localization.ConverterLocalizationAssembly + "TXT_CONVERTERS_CONVERTER") ?? Type;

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
