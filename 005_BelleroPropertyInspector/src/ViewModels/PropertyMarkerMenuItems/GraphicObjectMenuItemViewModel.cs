/*
 * Supplies the GraphicObject entry of the property-marker menu. Its Notified command opens a
 * resizable property-selector dialog set to the GraphicObject marker type for the given bindable
 * property, and binds the property to the selection if the user confirms. Services, view and view
 * model are resolved from the Unity container found in the "IocContainer" resource each time the
 * command runs. Whether the dialog offers converters depends on the target's parent: a
 * ClickTrigger parent turns them off. The localized display name can be refreshed with
 * UpdateDisplayName, and the selector content is fetched by Type.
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
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.Utilities;
using Bellero.Infrastructure.Helpers;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    public class GraphicObjectMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// Static readonly, so every instance's AccentBrush refers to this same opaque brush.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromArgb(255, 139, 212, 74));
        #endregion

        #region Constructors

        public GraphicObjectMenuItemViewModel()
        {
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
            {
                // The container is looked up per execution; if the resource is not an
                // IUnityContainer, the as-cast gives null and nothing happens.
                IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                if (container != null)
                {
                    IDialogService service = container.Resolve<IDialogService>();
                    var view = container.Resolve<IPropertySelectorView>();
                    var parameters = new Dictionary<string, object>();
                    // Add creates the entry and the indexer below overrides it; a second Add with
                    // the same key would throw.
                    parameters.Add("DisplayConverter", true);
                    // The target must not be null, because its Parent is read here. A null Parent
                    // short-circuits and keeps true; a Parent whose Type is "ClickTrigger" turns
                    // the flag off.
                    if (target.Parent != null && target.Parent.Type == "ClickTrigger")
                    {
                        parameters["DisplayConverter"] = false;
                    }

                    var viewmodel = container.Resolve<IPropertySelectorViewModel>();
                    // Must run before the dialog is shown, so the view model is set up for a
                    // GraphicObject selection on this target with the chosen flags.
                    viewmodel.SetParameters(BindingMarkerType.GraphicObject, target, parameters);
                    // The view model is both the dialog's data and, after it closes, the holder of
                    // BindingResult.
                    bool? result = service.ShowResizableDialogWindow(view, viewmodel);

                    // Only a true result binds; false or null keeps the current binding.
                    if (result == true)
                    {
                        target.SetBinding(viewmodel.BindingResult);
                    }
                }
            });
            // Name is assigned last; its setter raises PropertyChanged.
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
                // Raises the event on every assignment, changed or not.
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
        public string Type { get; } = "GraphicObject";

        /// <summary>
        /// Gets the selector dialog window content.
        /// </summary>
        /// <value>
        /// The selector dialog window content.
        /// </value>
        [CoverageExclude("Cannot test UI creation, Will find alternate approach")]
        public object SelectorDialogWindowContent => SelectorDialogViewContentProvider.GetDialogViewContent(Type);
        #endregion

        #region Public_Methods

        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Re-reads the localized name so bound labels update through the Name setter.
            Name = GetMarkerName();
        }

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // Falls back to the literal "Graphic Object", not to Type "GraphicObject", when the
            // PropertyInspector resource lookup returns null.
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly
                                                              + "GRAPHICOBJECT") ?? "Graphic Object";
            return markerName;
        } 
        #endregion
    }
}
