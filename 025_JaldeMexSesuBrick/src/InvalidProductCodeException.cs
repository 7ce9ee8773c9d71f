/*
 * Exception that carries the product code the server did not know. Only the Guid constructor
 * builds the standard message and sets ProductCode; the other constructors leave it Guid.Empty.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace JaldeMex.SesuBrick
{
    [Serializable]
    public class InvalidProductCodeException : Exception
    {
        /// <summary>
        /// The code is formatted in braced upper-case form under the invariant culture, so the
        /// message text is the same whatever the thread culture.
        /// </summary>
        public InvalidProductCodeException(Guid productCode, Exception exception)
            : base("Product code " + productCode.ToString("B").ToUpper(System.Globalization.CultureInfo.InvariantCulture) + " does not exist on the server. Please create this product code on the server or use an existing product code.", exception)
        {
            ProductCode = productCode;
        }

        public InvalidProductCodeException(string message) : base(message)
        {
        }

        public InvalidProductCodeException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public InvalidProductCodeException():
            base() 
        {
        }

        protected InvalidProductCodeException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Its value is not added to the serialized data, since GetObjectData only calls the base.
        /// </summary>
        public Guid ProductCode { get; private set; }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Let the base class do the serializing.
            base.GetObjectData(info, context);
        }
    }
}
