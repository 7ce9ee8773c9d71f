using System.Net;

namespace JaldeMex.SoftwareUpdate
{
    public static class InternetUtilities
    {
        /// <summary>
        /// Adds TLS 1.2 to the protocols that outgoing connections of this process may use.
        /// </summary>
        public static void EnableTls12()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }
    }
}
