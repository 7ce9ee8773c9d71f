using Bellero.Core.TabManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>A tool that shows the project's items as an explorer tree.</summary>
    public abstract partial class ExplorerItemViewModelManagerBase : ToolViewModelBase, IEditable
    {
        protected ExplorerItemViewModelManagerBase(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }
    }
}
