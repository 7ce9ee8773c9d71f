using System;
using System.Collections.Generic;
using System.Security;

namespace Domain.Core.ProjectManagement
{
    /// <summary>Asks the user for the password of a protected project; false when the user cancels.</summary>
    public delegate bool PasswordRequestCallback(out SecureString password, ref string hint, string message);

    /// <summary>Asks the user whether a project written by version <paramref name="fromVersion"/> is converted to <paramref name="toVersion"/>.</summary>
    public delegate bool MigrationRequestCallback(Version fromVersion, Version toVersion);

    public enum ProjectOpenState
    {
        Completed,
        AlreadyOpened,
        TooNew,
        Cancelled,
        Failed
    }

    /// <summary>An error of a project open: the localization key of its message and the values it names.</summary>
    public class ErrorInfo
    {
        public string ErrorMessageKey { get; set; }

        public IList<string> ErrorMessageParams { get; set; }

        /// <summary>How grave the message is (an import's notice is information, a warning or an error).</summary>
        public ValidationSystem.ErrorLevel ErrorLevel { get; set; }
    }

    public class OpenProjectResult
    {
        public ProjectOpenState Status { get; set; }

        public IList<ErrorInfo> ErrorInfo { get; } = new List<ErrorInfo>();
    }

    /// <summary>A project a new project starts from.</summary>
    public class ProjectTemplateInfo
    {
        public string ProjectTemplateName { get; set; }

        /// <summary>The project file whose objects and settings the new project gets.</summary>
        public string FilePath { get; set; }
    }
}
