/*
 * Internal drawable for the OPC client, with no members beyond DeviceBase.
 */
using System.Windows;
using Bellero.Infrastructure.Defines;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureTools
{
    class OpcClientModel : DeviceBase
    {
        public OpcClientModel()
        {
        }
    }
}
