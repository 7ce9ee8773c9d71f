/*
 * Exception for an unsupported culture. The culture constructor builds its message from the
 * culture's LCID and name, and the helpers return empty text when the culture is null.
 */
using System;
using System.Globalization;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace JaldeMex.SesuBrick
{
    [Serializable]
    public class NotSupportedCultureException : Exception
    {
        public NotSupportedCultureException(string message) : base(message)
        {
        }

        /// <summary>
        /// Example: a null culture gives "Lcid:  Name:  is not supported", with empty fields, and
        /// throws no NullReferenceException.
        /// </summary>
        public NotSupportedCultureException(CultureInfo cultureInfo, Exception exception)
            : base("Lcid: " + GetLcid(cultureInfo) + " Name: " + GetName(cultureInfo) + " is not supported", exception)
        {
        }

        public NotSupportedCultureException()
            : base("Unknown error occurred during retrieval of the updates")
        {
        }

        public NotSupportedCultureException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected NotSupportedCultureException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Formats the LCID with the invariant culture, so its digits don't depend on the thread
        /// culture.
        /// </summary>
        private static string GetLcid(CultureInfo cultureInfo)
        {
            string lcid = "";

            if (cultureInfo != null)
            {
                lcid = cultureInfo.LCID.ToString(CultureInfo.InvariantCulture);
            }

            return lcid;
        }

        private static string GetName(CultureInfo cultureInfo)
        {
            string name = "";

            if (cultureInfo != null)
            {
                name = cultureInfo.Name;
            }

            return name;
        }
    }
}
