/*
 * Exception for a server address that does not answer as a notification server. Only the
 * single-argument constructor builds the message and sets Server.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace JaldeMex.SesuBrick
{
    [Serializable]
    public class WrongServerUrlException : Exception
    {
        /// <summary>
        /// The message starts with the server text, which may be null or empty.
        /// </summary>
        public WrongServerUrlException(string server)
            : base(server + " could not be found. Please specify a valid JaldeMex notification server url")
        {
            Server = server;
        }

        public WrongServerUrlException()
            : base()
        { }

        public WrongServerUrlException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected WrongServerUrlException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Left null by all constructors except the server one, and not written by GetObjectData.
        /// </summary>
        public string Server { get; private set; }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Let the base class do the serializing.
            base.GetObjectData(info, context);
        }

    }
}
