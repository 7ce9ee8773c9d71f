// Stand-in for the panel-transfer library's core (TransferCoreDotNET.dll, which the download module
// loads from the application folder; it implements TransferCoreDotNETInterface). No legacy panel is reached: logging in fails with NoAnswer, so
// the legacy installer takes its own error path; without a login nothing else can be done.
using System.Collections.Generic;

namespace TransferCoreDotNETInterface
{
    public class TransferCoreDotNET : ITransferCoreDotNET
    {
        /// <summary>The code of a call that no panel answered.</summary>
        public const uint NoAnswer = 2;

        public uint Login(ushort usbType) => NoAnswer;

        public uint Login(byte[] ipAddress, ushort port, bool isPasv) => NoAnswer;

        public uint Logout() => NoAnswer;

        public uint IsProtect(out bool protect)
        {
            protect = false;
            return NoAnswer;
        }

        public uint Unprotect(string userName, string password) => NoAnswer;

        public uint GetMachineID(out ulong machineID)
        {
            machineID = 0;
            return NoAnswer;
        }

        public uint GetHardwareInformation(out IDictionary<string, ushort> information)
        {
            information = null;
            return NoAnswer;
        }

        public uint TransferINIT() => NoAnswer;

        public uint TransferUpdateProgram(byte[] buffer, uint length) => NoAnswer;

        public uint TransferXLOADER(byte[] buffer, uint length) => NoAnswer;

        public uint TransferBOOTLOADER(byte[] buffer, uint length) => NoAnswer;

        public uint TransferBOOTDATA(byte[] buffer, uint length) => NoAnswer;

        public uint TransferRAWDATA(byte[] buffer, uint length) => NoAnswer;

        public uint TransferROOTFS(byte[] buffer, uint length) => NoAnswer;

        public uint TransferLINUXKERNEL(byte[] buffer, uint length) => NoAnswer;
    }
}
