/*
 * Builds undo backup objects: blocks are reduced to their unique ids for a ScriptBlockBackupData,
 * while a section backup keeps the service and the index collection for later serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Shared.Extensions;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    internal static class ScriptBlockUndoHelper
    {
        internal static ScriptBlockBackupData Backup(Guid screenId, IList<ScriptBlock> scriptBlocks)
            => new ScriptBlockBackupData(screenId, scriptBlocks.Select(s => s.UniqueId).ToList(scriptBlocks.Count));

        internal static SectionBackUpData Backup(IScriptService service, ICollection<int> sectionIndexes)
            => new SectionBackUpData(service, sectionIndexes);
    }
}
