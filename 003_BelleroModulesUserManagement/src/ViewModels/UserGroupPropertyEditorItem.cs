using Bellero.Core.PropertyInspector;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// The editor of a user's group: the id of the group the user belongs to, chosen among the groups.
    /// </summary>
    internal class UserGroupPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public UserGroupPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext)
        {
        }
    }
}
