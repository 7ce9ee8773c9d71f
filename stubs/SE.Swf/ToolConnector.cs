// Stand-in for the system-environment API's tool side (namespace SE.Swf): the connector a tool hands to the
// system facade, the operations the system explorer asks of it, the references of system and participant
// projects, the dialog service the facade shows its messages through and the tool's open/save service.
// Only the members the designer calls; no system project is open here, so no operation is ever asked.
using System.Threading.Tasks;

namespace SE.Swf
{
    public interface IToolConnector
    {
    }

    public enum OperationKind
    {
        Open,
        Save,
        Close,
        CreateProject,
        OpenProject,
        SaveProject
    }

    public interface IToolOperation
    {
        OperationKind OperationKind { get; }
        ISystemProjectReference SystemProjectReference { get; }
        IParticipantProjectReference ParticipantProjectReference { get; }
    }

    public interface ISystemProjectReference
    {
    }

    public interface IParticipantProjectReference
    {
        object Id { get; }
        ISystemProjectReference SystemProjectReference { get; }
    }

    public enum ResultMessageDialog
    {
        Yes,
        No
    }

    public interface IMessageDialogService
    {
        void ErrorDialog(string title, string message);
        void InformationDialog(string title, string message);
        ResultMessageDialog QuestionDialog(string title, string message);
        void WarningDialog(string title, string message);
    }

    public interface IProjectT2TService
    {
        Task OpenSystemProjectAsync(string filePath);
        Task SaveSystemProjectAsync();
    }
}
