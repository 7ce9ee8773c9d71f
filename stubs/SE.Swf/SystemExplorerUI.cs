// Stand-in for the system explorer view (namespace SE.Swf.SystemExplorerUI), the dialog in which the user
// picks a system project and an operation for the tool. Only the members the designer calls; the facade
// stand-in serves no such view.
using System.Windows;

namespace SE.Swf.SystemExplorerUI
{
    public class DialogParameters
    {
        public IParticipantProjectReference CurrentParticipantProjectReference { get; set; }
    }

    public interface ISystemExplorerUI
    {
        void SetDialogParameter(DialogParameters dialogParameters);
        void Initialize(Window owner, bool onlySystemSelection, bool showParticipantProjects);
        IToolOperation Show();
    }
}
