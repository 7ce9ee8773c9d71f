/*
 * Exposes the user group grid view model currently in use, replaceable through its setter.
 */
namespace Bellero.Modules.UserManagement.ViewModels
{
    public interface IUserManagementViewModel
    {
        IUserGroupGridViewModel CurrentGridViewModel { get; set; }

    }
}
