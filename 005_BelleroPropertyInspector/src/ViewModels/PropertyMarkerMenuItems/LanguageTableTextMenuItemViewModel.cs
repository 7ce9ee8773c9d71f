/*
 * Supplies the language-table text entry of the property-marker menu. Its Notified command opens a
 * resizable property-selector dialog with the LanguageTable marker type and converters always
 * turned off. When the user confirms, the property is bound to the dialog's BindingResult. The
 * dialog service, view and selector view model come from the Unity container held in the
 * "IocContainer" resource, looked up on each run. Name is a localized string that
 * UpdateDisplayName reloads, and SelectorDialogWindowContent is fetched for the "LanguageTable"
 * type.
 */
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
using System.Collections.Generic;
using Bellero.PropertyInspector.Defines;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    public class LanguageTableTextMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// Colour taken from PropertyMarkerColorDefines; the static brush is shared by every
        /// instance.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(PropertyMarkerColorDefines.LanguageBindingTableTextMarkerColor);
        #endregion

        #region Constructors

        public LanguageTableTextMenuItemViewModel()
        {
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
                {
                    // The as-cast yields null for a resource that is not an IUnityContainer, and
                    // then the command silently does nothing.
                    IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                    if (container != null)
                    {
                        IDialogService service = container.Resolve<IDialogService>();
                        var view = container.Resolve<IPropertySelectorView>();
                        var parameters = new Dictionary<string, object>();
                        // DisplayConverter is false regardless of the target's parent. Unlike the
                        // ID and Target items, the target is not dereferenced before the dialog.
                        parameters.Add("DisplayConverter", false);
                        var viewmodel = container.Resolve<IPropertySelectorViewModel>();
                        // Sets up the view model for a LanguageTable selection on this target
                        // before the dialog shows it; the order matters, since the dialog uses
                        // this view model.
                        viewmodel.SetParameters(BindingMarkerType.LanguageTable, target, parameters);
                        // Blocks on the dialog result, then reads BindingResult from the same view
                        // model.
                        bool? result = service.ShowResizableDialogWindow(view, viewmodel);

                        // Only true applies the binding; false and null leave the property as it
                        // was.
                        if (result == true)
                        {
                            target.SetBinding(viewmodel.BindingResult);
                        }
                    }
                });
            // Set after the command is created; the setter raises PropertyChanged.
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
                // Raised on every assignment, so calling UpdateDisplayName always notifies bound
                // views.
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
        public string Type { get; } = "LanguageTable";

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
            // Reloads the localized name; the constructor reads it only once.
            Name = GetMarkerName();
        }
        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // If LANGUAGETABLE_TEXT resolves to null, the literal "LanguageTable Text" is shown,
            // not the Type string.
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly
                                                                    + "LANGUAGETABLE_TEXT") ?? "LanguageTable Text";
            return markerName;
        }
        #endregion
    }
}
