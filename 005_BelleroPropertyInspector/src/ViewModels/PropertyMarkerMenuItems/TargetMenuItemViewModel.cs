/*
 * Supplies the Target entry of the property-marker menu. Its Notified command opens a resizable
 * property-selector dialog with the Target marker type for the given bindable property, and
 * applies the selected binding when the dialog returns true. The command resolves the dialog
 * service, view and selector view model from the Unity container in the "IocContainer" resource on
 * every run. Converters are offered unless the target's parent is a ClickTrigger. The localized
 * Name can be refreshed with UpdateDisplayName, and the selector content is looked up by the
 * "Target" type.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using Bellero.Infrastructure.Helpers;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    public class TargetMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// A single static, fully opaque brush (alpha 255) backs AccentBrush on all instances.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
        #endregion

        #region Constructors

        public TargetMenuItemViewModel()
        {
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
            {
                // Looked up on each execution; a resource that is not an IUnityContainer makes the
                // as-cast return null, so nothing happens.
                IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                if (container != null)
                {
                    IDialogService service = container.Resolve<IDialogService>();
                    var view = container.Resolve<IPropertySelectorView>();
                    var parameters = new Dictionary<string, object>();
                    // Starts true via Add; the indexer below overrides it, since a second Add for
                    // the same key would throw.
                    parameters.Add("DisplayConverter", true);
                    // Reads target.Parent, so the target must be non-null. A null Parent keeps
                    // true; a Parent of Type "ClickTrigger" switches converters off.
                    if (target.Parent != null && target.Parent.Type == "ClickTrigger")
                    {
                        parameters["DisplayConverter"] = false;
                    }

                    var viewmodel = container.Resolve<IPropertySelectorViewModel>();
                    // Configures the view model for a Target selection on this property before it
                    // is displayed.
                    viewmodel.SetParameters(BindingMarkerType.Target, target, parameters);
                    // The same view model later supplies BindingResult.
                    bool? result = service.ShowResizableDialogWindow(view, viewmodel);

                    // false or null (a non-true result) leaves the existing binding in place.
                    if (result == true)
                    {
                        target.SetBinding(viewmodel.BindingResult);
                    }
                }
            });
            // Name is set last; the setter raises PropertyChanged.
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
                // Fires on every assignment, changed or not.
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
        public string Type { get; } = "Target";

        /// <summary>
        /// Gets the selector dialog window content.
        /// </summary>
        /// <value>
        /// The selector dialog window content.
        /// </value>
        public object SelectorDialogWindowContent => SelectorDialogViewContentProvider.GetDialogViewContent(Type);
        #endregion

        #region Public_Methods

        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Re-reads the localized label and pushes it through the notifying setter.
            Name = GetMarkerName();
        }

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // Looks up the ScreenDesign key TARGET. A null result falls back to the Type string
            // "Target".
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly
                                                              + "TARGET") ?? Type;
            return markerName;
        } 
        #endregion
    }
}
