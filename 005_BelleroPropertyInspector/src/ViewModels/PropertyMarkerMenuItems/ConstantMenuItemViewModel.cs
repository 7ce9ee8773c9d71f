using System.Windows.Input;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Constants;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    /// <summary>
    /// Menu entry that turns a property back into a constant value. It opens no dialog, so it does
    /// not implement the selector content interface.
    /// </summary>
    public class ConstantMenuItemViewModel : BindableBase, IPropertyMarkerMenuItem
    {
        #region Fields

        private string name;
        /// <summary>
        /// The static brush is shared by every instance through AccentBrush.
        /// </summary>
        private static readonly SolidColorBrush accentBrush = new SolidColorBrush(Color.FromArgb(255, 26, 26, 26));
        #endregion

        #region Constructors

        public ConstantMenuItemViewModel()
        {
            // Choosing Constant only clears the target's current binding. The command expects an
            // IBindablePropertyObject parameter and calls it directly, with no null check.
            Notified = new DelegateCommand<IBindablePropertyObject>(target =>
                {
                    target.ClearBinding();
                });
            // Name is set after the command, but neither step depends on the other.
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
        public string Type { get; } = "Constant";
        #endregion

        #region Public_Methods

        /// <summary>
        /// To update the display name.
        /// </summary>
        public void UpdateDisplayName()
        {
            // Raises the Name change so that the entry follows the current UI language.
            Name = GetMarkerName();
        }

        /// <summary>
        ///     Gets the Marker Name
        /// </summary>
        /// <returns>Marker Name</returns>
        private string GetMarkerName()
        {
            // The label comes from the screen design resources. A missing value falls back to
            // "Constant".
            var markerName = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly
                               + "TBL_BLOCKLY_LABEL_CONSTANT") ?? Type;
            return markerName;
        } 
        #endregion
    }
}
