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
    /// Menu entry that binds a property to the font size source straight away, without a selector
    /// dialog.
    /// </summary>
    public class FontSizeMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem
    {
        #region Fields

        private string name;
        /// <summary>
        /// This shares the same colour values as the font type entry, so both font markers look
        /// alike.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromArgb(255, 221, 102, 102));
        private IBindingService bindingService;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FontSizeMenuItemViewModel"/> class.
        /// </summary>
        /// <param name="service">The binding service</param>
        public FontSizeMenuItemViewModel(IBindingService service)
        {
            // The service must be set before the command runs, because the lambda reads the field
            // each time it runs.
            bindingService = service;
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
            {
                // Builds the parameter set for the binding factory. BindingType and the Create key
                // both use Type, so changing Type changes both.
                IDictionary<string, object> parameters = new Dictionary<string, object>();
                parameters["Type"] = "Binding";
                parameters["BindingType"] = Type;
                // The source name is fixed as "FontSize", while SourceProperty marks it as a
                // variable marker.
                parameters["Source"] = "FontSize";
                parameters["SourceProperty"] = BindingMarkerType.Variable;

                IBinding binding = bindingService.Create(Type, parameters);
                // Any earlier binding on the target is handled by SetBinding. This code does no
                // clear step first.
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
        public string Type { get; } = "FontSize";
        #endregion

        #region Public_Methods

        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Refreshes Name so that the label follows the UI language.
            Name = GetMarkerName();
        }

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // The key is read from the variable resources. When it is missing, the literal "Font
            // Size" is shown rather than Type.
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly
                   + "FONTSIZE") ?? "Font Size";
            return markerName;
        } 
        #endregion
    }
}
