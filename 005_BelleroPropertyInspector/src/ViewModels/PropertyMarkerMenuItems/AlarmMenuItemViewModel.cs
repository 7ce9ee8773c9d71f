/*
 * Supplies the Alarm entry of the property-marker menu. Running its Notified command on a bindable
 * property opens a resizable property-selector dialog in Alarm mode. If the user confirms, the
 * property is bound to the dialog's result. On each run the command looks up the Unity container
 * from an application resource and resolves the dialog service, view and selector view model from
 * it, then configures the view model before showing the dialog. Name comes from a localized
 * string, re-read by UpdateDisplayName, while AccentBrush and Type stay fixed.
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
    public class AlarmMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem, IBindingSelectorWindowContent
    {
        #region Fields

        private string name;
        /// <summary>
        /// One static readonly brush is shared by every instance, because each instance's
        /// AccentBrush is initialised from it; alpha 255 makes it fully opaque.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromArgb(255, 127, 255, 0));
        #endregion

        #region Constructors

        public AlarmMenuItemViewModel()
        {
            // The command parameter is the property object to bind. It goes to the selector view
            // model as is and only gets a new binding after a confirmed dialog.
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
            {
                // The container is fetched on each execution, not cached. The as-cast yields null
                // when the resource is not an IUnityContainer, and then the command does nothing.
                IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                if (container != null)
                {
                    IDialogService service = container.Resolve<IDialogService>();
                    var view = container.Resolve<IPropertySelectorView>();
                    var parameters = new Dictionary<string, object>();
                    // Here DisplayConverter is always true; there is no ClickTrigger check as in
                    // the Target or GraphicObject items.
                    parameters.Add("DisplayConverter", true);
                    var viewmodel = container.Resolve<IPropertySelectorViewModel>();
                    // Configures the view model with the Alarm marker type, the target and the
                    // flags before the dialog displays it.
                    viewmodel.SetParameters(BindingMarkerType.Alarm, target, parameters);
                    bool? result = service.ShowResizableDialogWindow(view, viewmodel);

                    // Only an explicit true applies the result; false and null both leave the
                    // target's binding untouched.
                    if (result == true)
                    {
                        target.SetBinding(viewmodel.BindingResult);
                    }
                }
            });
            // Set after Notified exists, so the object is complete when the first PropertyChanged
            // for Name is raised.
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
                // Raises PropertyChanged on every assignment, even when the value has not changed,
                // so UpdateDisplayName always refreshes bound views.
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
        public string Type { get; } = "Alarm";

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
            // Repeats the localized lookup; otherwise the name is read only once, in the
            // constructor.
            Name = GetMarkerName();
        }
        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // The key is the assembly prefix plus BTN_ADDALARM_LABEL. When the lookup returns
            // null, the Type string "Alarm" is shown instead.
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly
                                                              + "BTN_ADDALARM_LABEL") ?? Type;
            return markerName;
        } 
        #endregion
    }
}
