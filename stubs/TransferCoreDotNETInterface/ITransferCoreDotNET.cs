// Stand-in for TransferCoreDotNETInterface, the contract of the panel-transfer library's core that
// installs a system on an older (legacy) panel over USB or FTP: log in, read the hardware, send
// the boot and system images, log out. Only the members the download module's legacy installer calls.
// Every call returns a result code; 0 is success.
using System.Collections.Generic;

namespace TransferCoreDotNETInterface
{
    public interface ITransferCoreDotNET
    {
        uint Login(ushort usbType);
        uint Login(byte[] ipAddress, ushort port, bool isPasv);
        uint Logout();
        uint IsProtect(out bool protect);
        uint Unprotect(string userName, string password);
        uint GetMachineID(out ulong machineID);
        uint GetHardwareInformation(out IDictionary<string, ushort> information);
        uint TransferINIT();
        uint TransferUpdateProgram(byte[] buffer, uint length);
        uint TransferXLOADER(byte[] buffer, uint length);
        uint TransferBOOTLOADER(byte[] buffer, uint length);
        uint TransferBOOTDATA(byte[] buffer, uint length);
        uint TransferRAWDATA(byte[] buffer, uint length);
        uint TransferROOTFS(byte[] buffer, uint length);
        uint TransferLINUXKERNEL(byte[] buffer, uint length);
    }
}
