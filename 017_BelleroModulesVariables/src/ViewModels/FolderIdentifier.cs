using System;
using System.Collections.Generic;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// The folder an editor shows variables of, with the folders below it, so that an undo can open that folder again.
    /// </summary>
    public class FolderIdentifier
    {
        public FolderIdentifier(Guid folderId, IList<Guid> childIds)
        {
            FolderId = folderId;
            ChildIds = childIds ?? new List<Guid>();
        }

        /// <summary>The folder.</summary>
        public Guid FolderId { get; }

        public IList<Guid> ChildIds { get; }
    }
}
