/*
 * Reports errors that SesuConnect and MultiPlatformUpdate cannot map to a more specific exception,
 * usually wrapping the original failure as InnerException.
 */
using System;
using System.Runtime.Serialization;

namespace JaldeMex.SesuBrick
{
    [Serializable()]
    public class UnknownSesuException : Exception
    {
        public UnknownSesuException(string message)
            : base(message)
        { }

        public UnknownSesuException()
            : base()
        { }

        /// <summary>
        /// Uses a fixed generic message, so the specific error text is only available through
        /// InnerException.
        /// </summary>
        public UnknownSesuException(Exception exception)
            : base("Unknown exception occurred", exception)
        { }

        public UnknownSesuException(string message, Exception exception)
            : base(message, exception)
        { }

        // Constructor needed for serialization when exception propagates from a remoting server to the client. 
        protected UnknownSesuException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext) { }
    }

}
