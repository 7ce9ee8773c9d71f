namespace Bellero.Modules.UserManagement.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;

    using Bellero.Infrastructure.Universe;
    using Bellero.SharedInterfaces.Interfaces;

    using BRASANO.MiviTia.Interfaces.Internal;

    #endregion

    /// <summary>
    ///     Defines the UserManagementUniverseItemViewModel.
    /// </summary>
    public interface IUserManagementUniverseItemViewModel : IUniverseItemViewModel, IUndoable, IDisposable
    {
        #region Public Methods and Operators

        /// <summary>
        /// Removes the UndoableCommands from the RedoStack.
        /// </summary>
        /// <param name="userGroupIds">
        /// The user group Ids.
        /// </param>
        void RemoveUndoableCommands(IEnumerable<int> userGroupIds);

        /// <summary>
        /// Records a change made in the property inspector as an undo step holding both the old and
        /// the new value.
        /// </summary>
        void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName, object oldValue, object newValue);
        #endregion
    }
}
