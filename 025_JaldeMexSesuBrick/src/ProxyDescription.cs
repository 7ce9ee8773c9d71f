/*
 * Proxy address and credentials that SesuConnect applies to each product's communication settings.
 */
using System.Net;

namespace JaldeMex.SesuBrick
{
    public class ProxyDescription
    {
        public string ProxyAddress { get; set; }
        public NetworkCredential ProxyCredential { get; set; }
    }
}
