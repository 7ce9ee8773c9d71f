/*
 * Names the transfer content kinds with fixed numbers, spelled in lower case.
 */
namespace Bellero.Modules.Download.Defines
{
    public enum TransferContentTypes { system = 0, app = 1, multi = 2 };
}
