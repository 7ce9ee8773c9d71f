namespace Domain.Core.SystemArchitecture
{
    using System;

    /// <summary>A driver's port is not available on the target; <see cref="Key"/> and <see cref="Title"/> name the localized message and its title.</summary>
    public class InvalidPortNotSupportedException : Exception
    {
        public InvalidPortNotSupportedException(string key, string title)
            : base(key)
        {
            Key = key;
            Title = title;
        }

        public string Key { get; }

        public string Title { get; }
    }
}
