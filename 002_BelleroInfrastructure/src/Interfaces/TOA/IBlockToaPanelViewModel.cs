#region Using Directives

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;

#endregion

namespace Bellero.Infrastructure.Interfaces.TOA
{
    /// <summary>
    /// Block and action editor of a screen; changes go through undo and redo.
    /// </summary>
    public interface IBlockToaPanelViewModel : IUndoable
    {
        #region Properties

        /// <summary>
        /// Screen whose blocks are being edited.
        /// </summary>
        IScreenModel CurrentScreen { get; }

        /// <summary>
        /// Name of the current selection, cleared by ResetSelectedToken.
        /// </summary>
        string SelectedName { get; }

        /// <summary>
        /// Gets the selected objects.
        /// </summary>
        /// <value>The selected objects.</value>
        IList<IPropertyObject> SelectedObjects { get; set; }

        /// <summary>
        /// Gets or sets the selected scale value.
        /// </summary>
        /// <value>The selected scale value.</value>
        double SelectedScaleValue { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds the action.
        /// </summary>
        /// <param name="tokenType">Type of the token.</param>
        void AddAction(TokenTypes tokenType);

        /// <summary>
        /// Moves the view to the block with the given id.
        /// </summary>
        void NavigateTargetBlock(int targetId);

        /// <summary>
        /// Resets the name of the selected token.
        /// </summary>
        void ResetSelectedToken();

        /// <summary>
        /// Updates the TOA.
        /// </summary>
        void UpdateTOA();

        #endregion Methods
    }
}
