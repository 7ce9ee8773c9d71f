namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using WPFLocalizeExtension.Extensions;

    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;

    /// <summary>
    /// Reset menu item view model
    /// </summary>
    public class ResetMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem
    {
        /// <summary>
        /// Static brush shared by every reset marker instance.
        /// </summary>
        private static readonly SolidColorBrush     accentBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xF9, 0xF9, 0xF9));

        private string  name;

        /// <summary>
        /// Constructor
        /// </summary>
        public ResetMenuItemViewModel()
        {
            // Reset needs no dialog or container; it acts directly on the target, which must not
            // be null.
            this.Notified = new DelegateCommand<IBindablePropertyObject>(target =>
            {
                target.Reset();
            });

            // Sets the initial localized label; UpdateDisplayName repeats this on a language
            // switch.
            this.Name = this.GetMarkerName();
        }

        /// <summary>
        /// Reset menu item type
        /// </summary>
        public string Type { get; } = "Reset";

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
            // Falls back to the English label when the resource key cannot be resolved.
            return LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + "RESET") ?? "Reset";
        }
    }
}
