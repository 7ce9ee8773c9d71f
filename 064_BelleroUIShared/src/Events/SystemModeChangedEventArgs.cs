namespace Bellero.UI.Shared.Events
{
    /// <summary>Published when the project entered or left the system mode.</summary>
    public class SystemModeChangedEventArgs
    {
        public SystemModeChangedEventArgs(bool isSystemMode)
        {
            IsSystemMode = isSystemMode;
        }

        public bool IsSystemMode { get; }
    }
}
