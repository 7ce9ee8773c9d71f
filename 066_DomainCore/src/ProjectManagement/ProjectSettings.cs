using System.Security;
using Domain.Core.PropertySystem;

namespace Domain.Core.ProjectManagement
{
    /// <summary>The settings of the open project, as the property inspector shows and edits them.</summary>
    public class ProjectSettings : PropertyObject
    {
        /// <summary>Whether the project is protected by <see cref="Password"/>.</summary>
        public bool EnablePassword { get; set; }

        public SecureString Password { get; set; }

        public string PasswordHint { get; set; }

        /// <summary>Whether saving an unprotected project asks for a password first.</summary>
        public bool ShowMissingPasswordDialogOnSave { get; set; } = true;

        /// <summary>Whether downloading an unprotected project asks for a password first.</summary>
        public bool ShowMissingPasswordDialogOnDownload { get; set; } = true;

        public ProjectScriptSettings Scripts { get; set; } = new ProjectScriptSettings();

        /// <summary>The id a panel knows the project by; a download tells it to the panel.</summary>
        public System.Guid RuntimeProjectId { get; set; }
    }
}
