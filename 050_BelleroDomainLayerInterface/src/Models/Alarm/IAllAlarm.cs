/*
 * Read-only view of settings for saving all alarms: output file and folder, record limit, write
 * target and what happens past the limit, plus status codes.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IAllAlarm : IDataLocation
    {
        bool AppendDateTime { get; }

        bool DetectModification { get; }

        bool Enabled { get; }

        int ErrorStatus { get; }

        string FolderName { get; }

        int MaxRecord { get; }

        string OutputFileName { get; }

        int SaveStatus { get; }

        WriteDataTo SelectedWriteOption { get; }

        WhenExceedLimit WhenExceedLimit { get; }
    }
}
