/*
 * Creates grid view models for user groups and takes removal and reset requests. As an
 * IDisposable, its owner must dispose it.
 */
namespace Bellero.Modules.UserManagement.ViewModels
{
    #region

    using System;

    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.Practices.Prism.PubSubEvents;

    #endregion

    /// <summary>
    ///     Defines the UserGroupGridViewModelFactory.
    /// </summary>
    public interface IUserManagementGridViewModelFactory : IDisposable
    {
        /// <summary>
        /// Each grid view model receives its target service, event aggregator, selected-object view
        /// model and undo/redo factory from the caller here.
        /// </summary>
        IUserGroupGridViewModel CreateGridViewModel(
            ITargetService service,
            IEventAggregator eventAggregatorInstance,
            ISelectedObjectViewModel selectedObjViewModel,
            IUndoRedoFactory undoRedoFactory);

        #region Public Methods and Operators
        void RemoveUserGroupViewModel(IUserGroup userGroup);

        /// <summary>
        ///     Resets this instance.
        /// </summary>
        void ResetViewModel();
        #endregion
    }
}
