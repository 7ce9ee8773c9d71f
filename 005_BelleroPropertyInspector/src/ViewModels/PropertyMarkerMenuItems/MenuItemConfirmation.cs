using Bellero.DomainLayer.Interface.Models.Binding;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems
{
    /// <summary>
    /// Prism confirmation that also carries the binding chosen in an interaction.
    /// </summary>
    public class MenuItemConfirmation : Confirmation
    {
        #region Constructors

        public MenuItemConfirmation()
        {
        }
        #endregion

        /// <summary>
        ///     Gets or sets Binding.
        /// </summary>
        /// <value>
        ///     The give binding.
        /// </value>
        public IBinding Binding { get; set; }
    }
}
