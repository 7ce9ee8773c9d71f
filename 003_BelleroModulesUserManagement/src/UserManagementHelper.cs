using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.UserManagement.Models;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.UserManagement;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bellero.Modules.UserManagement
{
    /// <summary>
    /// Public helper class for User Management functionality
    /// </summary>
    public static class UserManagementHelper
    {
        public static IAsyncEnumerable<UserGroupItem> GetGroupItemsAsync(IUserManagementService service)
        {
            // The null check runs at call time, before the lazy query begins to enumerate.
            if (service == null) 
            {
                throw Shared.Exceptions.ArgumentNull(nameof(service));
            }

            // A null filter is passed, so every user group is returned as a name and id item.
            return service.GetByFilterAsync<UserGroup, UserGroupItem>(null, item => new UserGroupItem(item.Name, item.UniqueId));
        }

        /// <summary>
        /// Pushes the command onto the current undo stack; when the application limit is exceeded,
        /// a message dialog is shown instead of throwing.
        /// </summary>
        internal static async Task ExecuteUndoableCommand(UndoCommand command, IMessageDialogService messageDialogService, string messageKey = null, bool showProgress = false, string progressMessage = null)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException exception)
            {
                // The message text is looked up in the project localization resource, with the
                // maximum count taken from the exception.
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(messageDialogService, messageKey, exception.MaxCount, "Bellero.Project.Localization");
            }
        }

        /// <summary>
        /// Navigation info for the given <paramref name="viewKey"/>
        /// </summary>
        /// <param name="viewKey">Opening view key</param>
        /// <param name="type">Object type of the property object to be selected</param>
        /// <param name="idsToSelect">Id of the property object to be selected</param>
        /// <param name="propertyFullName">Full name of the <see cref="Property"/>which has to be selected</param>
        /// <param name="parentId">Parent id of the property object to be selected.</param>
        public static NavigateToViewEventArgs GetNavigationArgs(string viewKey, ObjectType? type = null, Guid? idsToSelect = null, string propertyFullName = null, Guid? parentId = null)
        {
            var navigationArgs = new NavigateToViewEventArgs(viewKey);
            // An object is selected only when both type and id are given; otherwise the view opens
            // with no selection.
            if (type != null && idsToSelect != null)
            {
                var objectToSelect = new NavigationObjectIdentifier(type.Value, null, idsToSelect.Value, propertyFullName: propertyFullName);
                // The parent id lets navigation find an object nested under a parent, for example
                // a user inside its group.
                if (parentId != null)
                {
                    objectToSelect.ParentIds.Add(parentId.Value);
                }

                navigationArgs.ObjectsToNavigate.Add(objectToSelect);
            }
            return navigationArgs;
        }
    }
}
