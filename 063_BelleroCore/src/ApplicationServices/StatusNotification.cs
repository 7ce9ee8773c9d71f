using System;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>A message of the status banner: its localization key and the values put into it.</summary>
    public class StatusNotificationInfo
    {
        public StatusNotificationInfo(string messageKey, params object[] messageParameters)
        {
            MessageKey = messageKey ?? throw new ArgumentNullException(nameof(messageKey));
            MessageParameters = messageParameters;
        }

        public string MessageKey { get; }

        public object[] MessageParameters { get; set; }
    }

    /// <summary>Shows a message in the shell's status banner.</summary>
    public interface IStatusNotificationService
    {
        void ShowNotification(StatusNotificationInfo notificationInfo);

        void ShowNotification(string messageKey);
    }

    /// <summary>Opens the about box.</summary>
    public interface IAboutBoxService
    {
    }

    /// <summary>Facts about the running application.</summary>
    public interface IApplicationInfo
    {
    }
}

namespace Bellero.Core.ApplicationServices
{
    /// <summary>Shows the open project's name in the shell's title.</summary>
    public interface IProjectTitleService
    {
        void SetProjectTitle(string projectTitleName);
    }
}
