using System;

namespace Domain.Core.PackageManagement
{
    /// <summary>A package whose signature does not match its content.</summary>
    public class SignatureValidationFailedException : Exception
    {
        public SignatureValidationFailedException(string message)
            : base(message)
        {
        }
    }
}
