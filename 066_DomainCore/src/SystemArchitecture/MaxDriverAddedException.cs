namespace Domain.Core.SystemArchitecture
{
    using System;

    /// <summary>No more drivers can be added; <see cref="Key"/> names the localized message, <see cref="Parameters"/> fill its placeholders.</summary>
    public class MaxDriverAddedException : Exception
    {
        public MaxDriverAddedException(string key, params object[] parameters)
            : base(key)
        {
            Key = key;
            Parameters = parameters;
        }

        public string Key { get; }

        public object[] Parameters { get; }
    }
}
