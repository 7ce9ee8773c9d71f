/*
 * Keeps a single UserGridViewModel and returns it from every CreateGridViewModel call until
 * ResetViewModel disposes it and drops it. The next call then builds a new one from its arguments.
 */
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public sealed class UserManagementGridViewModelFactory : IUserManagementGridViewModelFactory, IDisposable
    {
        private UserGridViewModel UserGridViewModel;
        /// <summary>
        /// Create IUserGroupGridViewModel
        /// </summary>
        public IUserGroupGridViewModel CreateGridViewModel(ITargetService service, IEventAggregator eventAggregatorInstance, ISelectedObjectViewModel selectedObjViewModel,IUndoRedoFactory undoRedoFactory)
        {
            // While a view model is cached, the arguments of later calls are ignored.
            if(UserGridViewModel == null)
                UserGridViewModel = new UserGridViewModel(service, eventAggregatorInstance, selectedObjViewModel, undoRedoFactory);
            return UserGridViewModel;
        }

        public void Dispose()
        {
            UserGridViewModel?.Dispose();
        }

        public void RemoveUserGroupViewModel(IUserGroup userGroup)
        {
            // Needs a cached view model, so CreateGridViewModel must run first.
            UserGridViewModel.RemoveUnodoRedoStack(userGroup);
        }

        public void ResetViewModel()
        {
            // After the reset, CreateGridViewModel must run again before RemoveUserGroupViewModel
            // or another reset is called.
            UserGridViewModel.Dispose();
            UserGridViewModel = null;
        }
    }
}
