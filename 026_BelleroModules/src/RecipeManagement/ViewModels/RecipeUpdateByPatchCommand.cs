/*
 * Undoable patch update of a recipe, specializing the shared patch-based undo command for Recipe
 * objects. Beyond the patches it keeps the recipe's id with its group and family ids, and these
 * serve only to build navigation arguments for the recipe editor.
 */
#region Directives

using System;
using System.Collections.Generic;

using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.Helpers;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;
using Prism.Events;

#endregion

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    using Recipe = Domain.Core.RecipeManagement.Recipe;
    internal class RecipeUpdateByPatchCommand : UpdateByPatchUndoCommand<Recipe>
    {
        /// <summary>
        /// Used only for navigation; they do not affect which objects the patches change.
        /// </summary>
        private readonly Guid _familyId;
        private readonly Guid _groupId;
        private readonly Guid _recipeId;

        public RecipeUpdateByPatchCommand(string           name,
                                          string           propertyName,
                                          Guid             familyId,
                                          Guid             groupId,
                                          Guid             recipeId,
                                          IServiceBase     serviceBase,
                                          IPatchFactory    patchFactory,
                                          IList<PatchInfo> patchInfos) :
            base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(name, propertyName), UndoableAction.Shared)
        {
            _familyId       = familyId;
            _groupId        = groupId;
            _recipeId       = recipeId;
            PatchFactory    = patchFactory;
        }

        protected override IPatchFactory PatchFactory { get; }

        /// <summary>
        /// Navigation targets the single recipe id given at construction, not the ids inside the
        /// patches, and passes the parent path as group then family.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationHelper.GetNavigationArgs(nameof(ViewKeys.RecipeEditor), ObjectType.Recipe, new[] { _recipeId }, new[] { _groupId, _familyId });

        protected override ObjectType ObjectType => ObjectType.Recipe;

        /// <summary>
        /// The command holds no state of its own to release.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }
    }
}
