namespace Domain.Core.SystemArchitecture
{
    using System;

    /// <summary>The system architecture met a state it cannot handle; <see cref="MessageKey"/> names the message the user sees.</summary>
    public class SystemUnexpectedBehaviorException : Exception
    {
        public SystemUnexpectedBehaviorException(string messageKey)
            : base(messageKey)
        {
            MessageKey = messageKey;
        }

        public string MessageKey { get; }
    }
}
