using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Constants;
using Bellero.PropertyInspector.Defines;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    /// <summary>
    /// Menu entry that binds a property to the font type source at once, with no dialog.
    /// </summary>
    public class FontTypeMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem
    {
        #region Fields

        private string name;
        /// <summary>
        /// This matches the font size brush, so the two font entries share one accent colour.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromArgb(255, 221, 102, 102));
        private IBindingService bindingService;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FontTypeMenuItemViewModel"/> class.
        /// </summary>
        /// <param name="service">The binding service</param>
        public FontTypeMenuItemViewModel(IBindingService service)
        {
            // The command lambda reads this field when it runs, so the service must be given at
            // construction.
            bindingService = service;
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
            {
                // The binding is built from a fixed parameter set. Type feeds both BindingType and
                // the Create key.
                IDictionary<string, object> parameters = new Dictionary<string, object>();
                parameters["Type"] = "Binding";
                parameters["BindingType"] = Type;
                // The source is fixed as "FontType" and is marked as a variable property.
                parameters["Source"] = "FontType";
                parameters["SourceProperty"] = BindingMarkerType.Variable;

                IBinding binding = bindingService.Create(Type, parameters);
                // The new binding is applied straight to the property that was passed as the
                // command parameter.
                target.SetBinding(binding);
            });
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
        public string Type { get; } = "FontType";
        #endregion

        #region Public_Methods
        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Resets Name so that the label is localized again.
            Name = GetMarkerName();
        }
        #endregion

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // Unlike font size, this key comes from the property inspector resources. The fallback
            // is "Font Type".
            var markerName = LocExtension
                .GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly
                                            + "PI_FONTTYPE") ?? "Font Type";
            return markerName;
        }
    }
}
