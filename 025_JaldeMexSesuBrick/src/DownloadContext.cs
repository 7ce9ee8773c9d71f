/*
 * Holds the state of one pooled download: its worker, the update that currently owns it, the
 * target file, the execute option, and a communication object created once and reused.
 */
using System.ComponentModel;
using FlxDotNetClient;

namespace JaldeMex.SesuBrick
{
    public class DownloadContext
    {
        public BackgroundWorker Worker;
        public BaseUpdate Update;
        // might be changed after object construction
        public string TargetFolderPath;
        public string TargetFileName;
        public bool WithExecute;
        internal IComm Comm = CommFactory.Create();
    }
}
