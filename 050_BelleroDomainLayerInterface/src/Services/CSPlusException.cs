using System;

namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Exception handed to the presentation layer: an error identifier, a short message for the
    /// user (the exception message) and a detailed one.
    /// </summary>
    [Serializable]
    public class CSPlusException : Exception
    {
        public CSPlusException(string errorIdentifier, string simpleMessage, string detailMessage)
            : base(simpleMessage)
        {
            this.ErrorIdentifier = errorIdentifier;
            this.SimpleMessage = simpleMessage;
            this.DetailMessage = detailMessage;
        }

        public CSPlusException(string errorIdentifier, Exception innerException, string simpleMessage, string detailMessage)
            : base(simpleMessage, innerException)
        {
            this.ErrorIdentifier = errorIdentifier;
            this.SimpleMessage = simpleMessage;
            this.DetailMessage = detailMessage;
        }

        public string ErrorIdentifier { get; }

        public string SimpleMessage { get; }

        public string DetailMessage { get; }
    }
}
