namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// The security settings of the user management as the property inspector shows them; the metadata
    /// factory names its entries after these properties.
    /// </summary>
    public interface ISecurityViewModel
    {
        bool Enable { get; set; }

        bool AutoPopupDialog { get; set; }

        bool ShowSecurityIcon { get; set; }

        bool EnableAutoLogout { get; set; }

        int AutoLogoutTime { get; set; }

        int AutoLogoutNavigationID { get; set; }

        bool EnablePasswordExpiration { get; set; }

        int PasswordExpirationPeriod { get; set; }

        bool EnableLockout { get; set; }

        int LockoutNumber { get; set; }

        int UnlockLevel { get; set; }

        int UnlockTime { get; set; }

        bool PasswordManagement { get; set; }

        bool PasswordComplexity { get; set; }
    }
}
