/*
 * Describes a grid of user rows: a Users collection of IUserViewModel with a settable selection,
 * add and remove operations alongside CanAdd and CanRemove flags, and a SelectedUserChanged event.
 * Beyond its own members it carries ICopyPaste and IDisposable, so implementers also supply copy
 * and paste and must be disposed.
 */
namespace Bellero.Modules.UserManagement.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.Practices.Prism.PubSubEvents;

    #endregion

    public interface IUserGroupGridViewModel : ICopyPaste, IDisposable
    {
        #region Events

        event EventHandler SelectedUserChanged;

        #endregion

        #region Public Properties - userList

        bool CanAdd { get;  }

        bool CanRemove { get; }

        bool IsShowPassword { get; set; }

        IUserViewModel SelectedItemViewModel { get; set; }

        ObservableCollection<IUserViewModel> Users { get; }

        #endregion

        #region Public Methods and Operators

        void Add();

        /// <summary>
        /// Takes an existing IUser, unlike the parameterless overload.
        /// </summary>
        void Add(IUser user);

        void Refresh(IUserGroup group);

        void Remove();

        void SelectRow(IList<IUserViewModel> users);

        void CleanUp();
        #endregion
    }
}
