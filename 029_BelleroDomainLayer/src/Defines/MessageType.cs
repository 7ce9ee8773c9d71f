namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The kind of a message box: it sets its image and default buttons.
    /// </summary>
    public enum MessageType
    {
        Information,
        Info,
        INFO,
        Warning,
        Warn,
        VALIDATION_WARNING,
        SafetyWarning,
        Alert,
        Error,
        Stop,
        Question,
        QUESTION,
        Confirmation,
        CONFIRM,
        OkCancel,
        SharedProject,
    }
}
