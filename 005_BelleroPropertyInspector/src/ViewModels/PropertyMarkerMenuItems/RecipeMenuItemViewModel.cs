namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Unity;
    using WPFLocalizeExtension.Extensions;

    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Utilities;

    /// <summary>
    /// Recipe menu item view model
    /// </summary>
    public class RecipeMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        /// <summary>
        /// Static brush shared by every instance, so all recipe markers use the same accent colour
        /// object.
        /// </summary>
        private static readonly SolidColorBrush     accentBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x44, 0xCC));

        private string name;

        /// <summary>
        /// Constructor
        /// </summary>
        public RecipeMenuItemViewModel()
        {
            // The command parameter is dereferenced without a null check, so the caller must
            // always pass a target.
            this.Notified = new DelegateCommand<IBindablePropertyObject>(target =>
            {
                // The container comes from an application resource; if it is missing or not a
                // Unity container, the command does nothing.
                var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

                if (container != null)
                {
                    var dialogService = container.Resolve<IDialogService>();
                    var selectorView = container.Resolve<IPropertySelectorView>();
                    var parameters = new Dictionary<string, object>();
                    parameters.Add("DisplayConverter", true);
                    // A property whose parent is a click trigger gets the selector without the
                    // converter option.
                    if (target.Parent != null && target.Parent.Type == "ClickTrigger")
                    {
                        parameters["DisplayConverter"] = false;
                    }
                    var selectorViewModel = container.Resolve<IPropertySelectorViewModel>();
                    selectorViewModel.SetParameters(BindingMarkerType.Recipe, target, parameters);
                    // The binding is only applied when the dialog returns true; cancelling leaves
                    // the existing binding untouched.
                    if (dialogService.ShowResizableDialogWindow(selectorView, selectorViewModel))
                    {
                        target.SetBinding(selectorViewModel.BindingResult);
                    }
                }
            });

            // Name is set after the command so the localized label is ready when the item is first
            // shown.
            this.Name = this.GetMarkerName();
        }

        /// <summary>
        /// Recipe menu item type
        /// </summary>
        public string Type { get; } = "Recipe";

        /// <summary>
        /// Name of the view model
        /// </summary>          
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Command to notify binding view
        /// </summary>
        public ICommand Notified { get; private set; }

        /// <summary>
        /// Return selector dialog view for class constructors
        /// </summary>
        [CoverageExclude("Cannot test UI creation, Will find alternate approach")]
        public object SelectorDialogWindowContent
        {
            get
            {
                // The string "Recipe" from Type selects which dialog content is returned.
                return SelectorDialogViewContentProvider.GetDialogViewContent(this.Type.ToString());
            }
        }

        /// <summary>
        /// Marker accent brush, to be applied to the tray marker
        /// </summary>
        public Brush AccentBrush { get; } = accentBrush;

        /// <summary>
        /// Update the language of display name, when language switch happens
        /// </summary>
        public void UpdateDisplayName()
        {
            this.Name = this.GetMarkerName();
        }

        /// <summary>
        /// Return the language version of display name for marker
        /// </summary>
        /// <returns>Language version of the marker display name</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502: Avoid excessive complexity", MessageId = "get_Name")]
        private string GetMarkerName()
        {
            // Falls back to the English label when the localization lookup yields null.
            return LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "TBL_RECIPEVALUE_VALUE_TOOLCHEST_LABEL") ?? "Recipe";
        }
    }
}
