/*
 * Supplies the language-table ID entry of the property-marker menu. The entry uses the Variable
 * selector flow with an added LanguageTable flag: its Type and marker type are both Variable, so
 * its selector content is the one provided for "Variable". Notified resolves the dialog service,
 * view and selector view model from the Unity container in the "IocContainer" resource, and
 * configures the view model with the target and a parameter set. It then shows a resizable dialog
 * and binds the property only on a confirmed result. The display name is localized and can be
 * refreshed by UpdateDisplayName.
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
    public class LanguageTableIdMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// The colour comes from PropertyMarkerColorDefines rather than a literal; the brush is
        /// static and shared by all instances.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(PropertyMarkerColorDefines.LanguageBindingTableIDMarkerColor);
        #endregion

        #region Constructors

        public LanguageTableIdMenuItemViewModel()
        {
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
                {
                    // Looked up on each execution; a non-container resource gives null through the
                    // as-cast, and the command then does nothing.
                    IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                    if (container != null)
                    {
                        IDialogService service = container.Resolve<IDialogService>();
                        var view = container.Resolve<IPropertySelectorView>();
                        var parameters = new Dictionary<string, object>();
                        // Added first and overridden through the indexer, because calling Add
                        // twice for this key would throw.
                        parameters.Add("DisplayConverter", true);
                        // Example: a target whose Parent.Type is "ClickTrigger" gets
                        // DisplayConverter false; a target without a Parent keeps true. The target
                        // must be non-null because Parent is read here.
                        if (target.Parent != null && target.Parent.Type == "ClickTrigger")
                        {
                            parameters["DisplayConverter"] = false;
                        }

                        // A distinct key, so Add cannot collide. The dictionary always ends with
                        // two entries: DisplayConverter and LanguageTable.
                        parameters.Add("LanguageTable", true);
                        var viewmodel = container.Resolve<IPropertySelectorViewModel>();
                        // The marker type is Variable, not LanguageTable; the LanguageTable flag
                        // in parameters is the only input here that names the language table.
                        viewmodel.SetParameters(BindingMarkerType.Variable, target, parameters);

                        // The view model is shown as the dialog's content and afterwards supplies
                        // BindingResult.
                        bool? result = service.ShowResizableDialogWindow(view, viewmodel);

                        // Only an explicit true applies the selection; false or null leaves the
                        // target unchanged.
                        if (result == true)
                        {
                            target.SetBinding(viewmodel.BindingResult);
                        }
                    }
                });
            // Assigned after Notified; the setter raises PropertyChanged.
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
                // Fires on every set, even with an equal value.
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
        public string Type { get; } = "Variable";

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
            // Repeats the localized lookup so a bound label can pick up a new language.
            Name = GetMarkerName();
        }
        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // When the PropertyInspector key LANGUAGETABLE_ID resolves to null, the literal
            // "LanguageTable Id" is used rather than Type, which would read "Variable".
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly
                                                                    + "LANGUAGETABLE_ID") ?? "LanguageTable Id";
            return markerName;
        }
        #endregion
    }
}
