/*
 * Supplies the Variable entry of a property marker menu. Its command opens a property selector
 * dialog, sets the dialog's options from the target's type, and then applies the chosen binding to
 * the target. The command looks up the IoC container in the application resources each time it
 * runs, so it does nothing when that resource is not a Unity container. The display name comes
 * from a localized string with a fixed fallback, and UpdateDisplayName refreshes it after a
 * language switch.
 */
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

    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Utilities;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.PropertyInspector.Defines;

    /// <summary>
    /// Variable menu item view model
    /// </summary>
    public class VariableMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        /// <summary>
        /// Shared by every instance because it is static; the alpha byte 0xFF makes it fully
        /// opaque.
        /// </summary>
        private static readonly SolidColorBrush     accentBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xCF, 0x00));

        /// <summary>
        /// Backing field for Name; it is set only through the Name setter so that a change
        /// notification is always raised.
        /// </summary>
        private string name;

        /// <summary>
        /// Constructor
        /// </summary>
        public VariableMenuItemViewModel()
        {
            // Runs with the bindable property that the marker belongs to, and the type of its
            // TargetObject chooses the selector options.
            this.Notified = new DelegateCommand<IBindablePropertyObject>(target =>
                {
                    // Resolved again on every execution rather than cached, so the current
                    // registrations are always used.
                    var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

                    if (container != null)
                    {
                        var dialogService = container.Resolve<IDialogService>();
                        var selectorView = container.Resolve<IPropertySelectorView>();
                        var scriptService = container.Resolve<IScriptAccessService>();
                        // Both options start enabled, and at most one of the branches below then
                        // changes them, tested in order. For example, an IBoolAlarm target ends
                        // with DisplayConverter false, CanSelectUserDataType false and an added
                        // BoolVariable true.
                        var parameters = new Dictionary<string, object>();
                        parameters.Add("DisplayConverter", true);
                        parameters.Add("CanSelectUserDataType", true);
                        if(target.TargetObject is IIngredient ||
                            target.TargetObject is ILoggingRecord)
                        {
                            parameters["DisplayConverter"] = false;
                            parameters["CanSelectUserDataType"] = false;
                        }
                        else if (target.TargetObject is IBoolAlarm)
                        {
                            parameters.Add("BoolVariable", true);
                            parameters["DisplayConverter"] = false;
                            parameters["CanSelectUserDataType"] = false;
                        }
                        else if (target.TargetObject is ILevelAlarm)
                        {
                            // Level alarms get BoolNotVariable instead of the BoolVariable flag
                            // that bool alarms get.
                            parameters.Add("BoolNotVariable", true);
                            parameters["DisplayConverter"] = false;
                            parameters["CanSelectUserDataType"] = false;
                        }
                        else if (scriptService.OnValidateControlProperty("CanSupportConverterInSelector", target.TargetObject.Identifier, target.Name))
                        {
                            // Reached only when the script service accepts
                            // CanSupportConverterInSelector for this object identifier and
                            // property name; only the converter is hidden here, and user data
                            // types stay selectable.
                            parameters["DisplayConverter"] = false;
                        }
                        else if (target.Parent != null && target.Parent.Type == "ClickTrigger")
                        {
                            // Tested last, so a ClickTrigger child whose target matched an earlier
                            // branch keeps that branch's settings instead.
                            parameters["DisplayConverter"] = false;
                            parameters["CanSelectUserDataType"] = false;
                        }
                        var selectorViewModel = container.Resolve<IPropertySelectorViewModel>();
                        selectorViewModel.SetParameters(BindingMarkerType.Variable, target, parameters);
                        // The binding changes only when the dialog returns true; a cancelled
                        // dialog leaves the target untouched.
                        if (dialogService.ShowResizableDialogWindow(selectorView, selectorViewModel))
                        {
                            // Stays false unless the source value holds an IsArrayIndirect entry,
                            // which TryGetValue writes through the ref argument.
                            bool isArrayIndirect = false;

                            // When either the result or its Source is null, no binding is set even
                            // though the dialog was confirmed.
                            if (selectorViewModel.BindingResult?.Source != null)
                            {
                                selectorViewModel.BindingResult.Source.SourceValue.TryGetValue("IsArrayIndirect", ref isArrayIndirect);

                                if (isArrayIndirect)
                                {
                                    // An array-indirect binding is dropped without any feedback
                                    // when the helper does not support indirect variables for the
                                    // target object.
                                    if (ArrayIndirectHelper.IsIndirectVariableSupported(target.TargetObject))
                                    {
                                        target.SetBinding(selectorViewModel.BindingResult);
                                    }
                                }
                                else
                                {
                                    target.SetBinding(selectorViewModel.BindingResult);
                                }
                            }
                        }
                    }
                });

            // Set after the command is built, so the menu shows the localized label from the
            // start.
            this.Name = this.GetMarkerName();
        }

        /// <summary>
        /// Variable menu item type
        /// </summary>
        public string Type { get; } = "Variable";        

        /// <summary>
        /// Name of the view model
        /// </summary>          
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                // Notifies on every assignment, even with an unchanged value, so bound labels
                // re-read the name after a language switch.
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
                // Type is always "Variable", so the provider is always asked for the same content.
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
            // Reads the localized resource again instead of keeping the first result, so the
            // current language is used.
            this.Name = this.GetMarkerName();
        }

        /// <summary>
        /// Return the language version of display name for marker
        /// </summary>
        /// <returns>Language version of the marker display name</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502: Avoid excessive complexity", MessageId = "get_Name")]
        private string GetMarkerName()
        {
            // Returns the fixed text "Variable" when the localized lookup yields null.
            return LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "TXT_VARIABLE_VARIABLE") ?? "Variable";
        }
    }
}
