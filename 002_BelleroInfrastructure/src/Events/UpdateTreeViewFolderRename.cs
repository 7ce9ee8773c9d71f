/*
 * Prism pub-sub event whose payload is a RenameParameter, declared alongside FolderRenameEvent.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class UpdateTreeViewFolderRename : PubSubEvent<RenameParameter>
    {
    }
}
