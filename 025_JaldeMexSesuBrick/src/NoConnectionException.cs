/*
 * Exception naming a server that could not be reached. The constructors that take a server name
 * build the message and set Server. The parameterless and serialization constructors leave Server
 * null.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Net.Sockets;

namespace JaldeMex.SesuBrick
{
    [Serializable]
    public class NoConnectionException : Exception
    {
        public NoConnectionException()
            : base()
        {
        }

        /// <summary>
        /// The message is the server name followed by " could not be reached". A null name makes
        /// the message start with that phrase.
        /// </summary>
        public NoConnectionException(string server, Exception exception)
            : base(server + " could not be reached", exception)
        {
            Server = server;
        }

        public NoConnectionException(string server)
            : base(server + " could not be reached")
        {
            Server = server;
        }

        protected NoConnectionException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Not written by GetObjectData, which only calls the base.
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
