/*
 * What callers use from an opened V24 project: its location service, Initialize and Close.
 */
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface IV24Project
    {
        IProjectLocationService ProjectLocationService { get; }
        bool Initialize();
        bool Close();
    }
}
