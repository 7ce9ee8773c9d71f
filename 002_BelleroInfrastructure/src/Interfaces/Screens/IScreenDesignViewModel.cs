/*
 * Adds screen tab handling and a settable toolbox list to the copy-paste, delete and duplicate
 * contracts.
 */
#region USING DIRECTIVES

using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using BRASANO.MiviTia.Interfaces;

#endregion

namespace Bellero.Infrastructure.Interfaces.Screens
{
    public interface IScreenDesignViewModel : ICopyPaste, IDelete, IDuplicate
    {
        #region PROPERTIES

        /// <summary>
        /// Gets the toolbox view model.
        /// </summary>
        /// <value>The toolbox view model.</value>
        IList<object> ToolboxViewModels { get; set; }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Tab methods identify a tab by its title plus a type or a screen identifier string, while
        /// deactivation takes the tab view model as an untyped object.
        /// </summary>
        void ActivateScreenTab(string _title, string _type);

        void CloseScreenTab(string _title, string screenIdentifier);

        void DeactivateSelectedScreenTab(object _screenTabViewModel);

        /// <summary>
        /// HasSameAs checks against a given screen view model, and HasSelectedTab reports whether a
        /// tab is currently selected.
        /// </summary>
        bool HasSameAs(IScreenViewModel screen);

        bool HasSelectedTab();

        #endregion METHODS
    }
}
