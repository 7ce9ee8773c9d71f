using System.Net;
using System.Net.Sockets;

namespace Domain.Core.DownloadManagement
{
    /// <summary>Helpers of the download to a panel.</summary>
    public static class DownloadManagementHelper
    {
        /// <summary>The IPv4 address a target's address setting names (blanks ignored); null when it names none.</summary>
        public static IPAddress PrepareAndGetValidIP(string ipAddress)
        {
            return IPAddress.TryParse((ipAddress ?? string.Empty).Replace(" ", string.Empty), out IPAddress address)
                   && address.AddressFamily == AddressFamily.InterNetwork ? address : null;
        }
    }
}
