/*
 * Wraps one IUser as a bindable row. Its fields raise change notification through
 * INotifyPropertyChanged, and each row exposes its own undo/redo stack.
 */
namespace Bellero.Modules.UserManagement.ViewModels
{
    #region

    using System;
    using System.ComponentModel;

    using Bellero.DomainLayer.Interface.Models.UserManagement;

    using BRASANO.MiviTia.Interfaces.Internal;

    #endregion

    /// <summary>
    ///     Defines the UserViewModel.
    /// </summary>
    public interface IUserViewModel : INotifyPropertyChanged
    {
        #region Public Properties

        string Description { get; set; }

        int GroupId { get; set; }

        bool IsHashedPassword { get; set; }

        bool IsUserInput { get; set; }

        DateTime LastUpdate { get; set; }

        string Name { get; set; }

        string Password { get; set; }

        /// <summary>
        /// Read-only, so callers can use the stack but cannot replace it.
        /// </summary>
        IUndoRedoStack UndoRedoStack { get; }

        IUser User { get; }

        #endregion

        #region Public Methods and Operators
        void RemoveHandler();
        #endregion
    }
}
