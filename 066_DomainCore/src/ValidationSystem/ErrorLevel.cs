namespace Domain.Core.ValidationSystem
{
    /// <summary>How serious a validation message is.</summary>
    public enum ErrorLevel
    {
        Information,
        Error,
        Fatal,
        Warning,
        SecurityWarning,
        Info = Information
    }
}
