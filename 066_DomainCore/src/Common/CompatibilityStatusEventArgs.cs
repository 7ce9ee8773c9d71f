namespace Domain.Core.Common
{
    /// <summary>The keys of what the load of an older project changed to make it fit.</summary>
    public static class CompatibilityStatusKeys
    {
        public const string AlarmGroupsModified = "AlarmGroupsModified";
    }

    /// <summary>A progress report of a project load that tells what the load changed to make the project fit.</summary>
    public class CompatibilityStatusEventArgs : ProgressEventArgs
    {
        public CompatibilityStatusEventArgs(int value, string message, string statusKey)
            : base(value, message)
        {
            StatusKey = statusKey;
        }

        /// <summary>One of <see cref="CompatibilityStatusKeys"/>.</summary>
        public string StatusKey { get; }
    }
}
