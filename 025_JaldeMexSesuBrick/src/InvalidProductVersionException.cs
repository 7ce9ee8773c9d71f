/*
 * Exception that carries the product code and the version the server did not offer. Only the
 * three-argument constructor builds the standard message and fills both properties. The other
 * constructors leave ProductCode as Guid.Empty and ProductVersion as null.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace JaldeMex.SesuBrick
{
    [Serializable]
    public class InvalidProductVersionException : Exception
    {
        /// <summary>
        /// The product code is formatted in braced upper-case form under the invariant culture. A
        /// null version leaves a gap in the message.
        /// </summary>
        public InvalidProductVersionException(Guid productCode, string version, Exception exception)
            : base("Version " + version + " is not available on the server for the product code " + productCode.ToString("B").ToUpper(System.Globalization.CultureInfo.InvariantCulture) + ". Please create the version on the server or use an existing version", exception)
        {
            ProductCode = productCode;
            ProductVersion = version;
        }

        public InvalidProductVersionException(string message)
            : base(message)
        {
        }

        public InvalidProductVersionException()
            : base()
        {
        }

        public InvalidProductVersionException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected InvalidProductVersionException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        public Guid ProductCode { get; private set; }
        /// <summary>
        /// Like ProductCode, it is not written by GetObjectData, which only calls the base.
        /// </summary>
        public string ProductVersion { get; private set; }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Let the base class do the serializing.
            base.GetObjectData(info, context);
        }
    }
}
