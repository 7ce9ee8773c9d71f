/*
 * Supplies the backup step for screen-explorer objects by handing the selected ids to the
 * screen-design service. The root folder passed along is chosen from the inherited ObjectType:
 * Panel maps to Screens, and any other type maps to Contents.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Shared;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels;

public class ScreenExplorerBackupData : CustomBackupData
{
    private readonly IScreenDesignService _service;
    private readonly bool _includeChildren;

    public ScreenExplorerBackupData(IScreenDesignService service, ICollection<Guid> ids = null, bool includeChildren = true)
    {
        _service = service;
        _includeChildren = includeChildren;
        // A null id list is replaced by an empty one, so Ids is non-null after construction.
        Ids = ids ?? new List<Guid>();
    }

    public ICollection<Guid> Ids { get; set; }

    public override Task TakeBackUpAsync(string backUpFolderPath, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(backUpFolderPath))
        {
            // Both null and empty paths are rejected before the service is called.
            throw Exceptions.ArgumentNull(nameof(backUpFolderPath));
        }
        
        var rootFolderType = ObjectType == ObjectType.Panel ? NavigationRootFolderType.Screens : NavigationRootFolderType.Contents;
        
        return _service.TakeBackUpAsync(Ids, backUpFolderPath, rootFolderType, _includeChildren, cancellationToken);
    }
}
