namespace Bellero.Modules.UserManagement
{
    /// <summary>
    /// The container of the user editors: whether the passwords are shown in plain text.
    /// </summary>
    public interface IUserContainerViewModel
    {
        bool ShowPassword { get; set; }
    }
}
