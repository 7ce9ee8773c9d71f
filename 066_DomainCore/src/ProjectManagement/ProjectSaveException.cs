using System;

namespace Domain.Core.ProjectManagement
{
    /// <summary>Why a project could not be saved, for the message the designer shows.</summary>
    public enum ProjectSaveErrorCode
    {
        Unknown,
        FileNameInvalidChar,
        FileNameReservedName,
        FileNameTooLong,
        FileAccessDenied,
        FileCannotCreateReadonlyProject,
        FileNameAlreadyOpened,
        FileDiskFull
    }

    /// <summary>A save of the project that failed for a reason the user can mend.</summary>
    public class ProjectSaveException : Exception
    {
        public ProjectSaveException(ProjectSaveErrorCode errorCode, Exception innerException = null)
            : base(errorCode.ToString(), innerException)
        {
            ErrorCode = errorCode;
        }

        public ProjectSaveErrorCode ErrorCode { get; }
    }
}
