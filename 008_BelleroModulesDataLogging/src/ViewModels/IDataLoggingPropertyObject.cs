using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.DataLogging.ViewModels
{
    /// <summary>
    /// The properties of the data logging's settings, groups and records as the property inspector shows them; the
    /// metadata factory names its entries after these properties. <see cref="ExportData"/> and <see cref="ExportStatus"/>
    /// are the structures that hold the export's settings and its status outputs.
    /// </summary>
    public interface IDataLoggingPropertyObject
    {
        int MaxRecord { get; set; }

        int LogCount { get; set; }

        ConditionTypes ConditionType { get; set; }

        Condition Condition { get; set; }

        int Frequency { get; set; }

        Units Units { get; set; }

        CountStartTime CountStartTime { get; set; }

        bool LogStartTime { get; set; }

        bool Interlock { get; set; }

        string TriggerVariable { get; set; }

        IPropertyCollection ExportData { get; }

        bool Enabled { get; set; }

        WriteDataTo WriteDataTo { get; set; }

        bool AppendDateTime { get; set; }

        bool DetectModification { get; set; }

        string FolderName { get; set; }

        string FileName { get; set; }

        IPropertyCollection ExportStatus { get; }

        int SaveStatus { get; set; }

        int ErrorStatus { get; set; }

        WhenExceedLimit WhenExceedLimit { get; set; }

        DataLocation DataLocation { get; set; }

        bool EncryptDatabase { get; set; }

        string VariableName { get; set; }
    }
}
