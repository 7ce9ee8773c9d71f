// Stand-in for the system explorer view (namespace SE.Swf.SystemExplorerUI) and the parameters a tool hands it
// (namespace SE.Swf.UI): the dialog in which the user picks a system project and an operation for the tool.
// Only the members the designer calls; the facade stand-in serves no such view.
using System.Windows;
using SE.Swf.UI;

namespace SE.Swf.UI
{
    public class DialogParameters
    {
        public IParticipantProjectReference CurrentParticipantProjectReference { get; set; }
    }
}

namespace SE.Swf.SystemExplorerUI
{
    public interface ISystemExplorerUI
    {
        void SetDialogParameter(DialogParameters dialogParameters);
        void Initialize(Window owner, bool onlySystemSelection, bool isSystemMode);
        IToolOperation Show();
    }
}
