using System;

namespace Domain.Core.Common
{
    /// <summary>A change would take the project past one of the application's count limits.</summary>
    public class ApplicationLimitExceededException : Exception
    {
        public ApplicationLimitExceededException(string key, int maxCount)
            : base($"The application limit {key} ({maxCount}) is reached.")
        {
            Key = key;
            MaxCount = maxCount;
        }

        /// <summary>The localization key of the limit's message.</summary>
        public string Key { get; }

        public int MaxCount { get; }
    }
}
