/*
 * Undoable update of recipe controls by patches, specializing the shared patch-based undo command
 * for RecipeControl objects. It supplies the patch factory, the object type and navigation
 * arguments that open the recipe control explorer on every patched object with the first patched
 * property focused; applying and reverting the patches is not handled here.
 */
#region Directives

using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;

using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.Helpers;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;

#endregion

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    internal class RecipeControlUpdateByPatchCommand : UpdateByPatchUndoCommand<RecipeControl>
    {
        /// <summary>
        /// name and propertyName only build the description info, and the undoable action is fixed
        /// to Shared.
        /// </summary>
        public RecipeControlUpdateByPatchCommand(string           name,
                                                 string           propertyName,
                                                 IServiceBase     serviceBase,
                                                 IPatchFactory    patchFactory,
                                                 IList<PatchInfo> patchInfos) :
            base(serviceBase,
                 patchInfos,
                 new UpdateByPatchDescriptionInfo(name, propertyName),
                 UndoableAction.Shared)
        {
            PatchFactory = patchFactory;
        }

        protected override IPatchFactory PatchFactory { get; }

        /// <summary>
        /// Navigation takes every patched object's unique id and the focus property from the first
        /// property of the first patch, so PatchesInfo must be non-empty and its first entry must
        /// hold at least one property, or First throws; no parent ids are passed.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationHelper.GetNavigationArgs("RecipeControlExplorer",
                                               ObjectType.RecipeControl,
                                               PatchesInfo.Select(x => x.ObjectInfo.UniqueId).ToList(),
                                               null,
                                               PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName);

        protected override ObjectType ObjectType => ObjectType.RecipeControl;

        /// <summary>
        /// The command holds no state of its own to release.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }
    }
}
