/*
 * Undoable change to an ingredient's data, held as a pair of patches: redo applies the new patch
 * and undo applies the old one through the recipe service, and after either succeeds the changed
 * objects are selected as updated. The ingredient and recipe names feed only the localized
 * description, and the family and group ids only the navigation back to the ingredient editor.
 */
#region Directives

using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.Helpers;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;
using Prism.Events;

#endregion

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    internal sealed class UpdateRecipeDataCommand : UndoCommand
    {
        private readonly Guid                   _groupId;
        /// <summary>
        /// Display-only values formatted into the undo and redo description.
        /// </summary>
        private readonly string                 _ingredientName;
        private readonly string                 _recipeName;
        private readonly IRecipeService         _service;
        private readonly Guid                   _familyId;
        /// <summary>
        /// Navigation reads the object id from the new patch alone, whether redoing or undoing.
        /// </summary>
        private readonly IPatch<Ingredient>     _newPatch;
        private readonly IPatch<Ingredient>     _oldPatch;

        /// <summary>
        /// The same service goes to the base and is kept for applying patches; the base's third
        /// argument is null.
        /// </summary>
        public UpdateRecipeDataCommand(IRecipeService           service,
                                       Guid                     familyId,
                                       Guid                     groupId,
                                       string                   ingredientName,
                                       string                   recipeName,
                                       IPatch<Ingredient> newPatch,
                                       IPatch<Ingredient> oldPatch) : base(service, UndoableAction.Shared, null)
        {
            _familyId       = familyId;
            _groupId        = groupId;
            _ingredientName = ingredientName;
            _recipeName     = recipeName;
            _newPatch       = newPatch;
            _oldPatch       = oldPatch;
            _service        = service;
        }

        /// <summary>
        /// The format text is fetched from the main localization resource on each access and filled
        /// with invariant culture; the ingredient name fills placeholder 0 and the recipe name
        /// placeholder 1, so for Salt and Bread the two slots receive them in that order.
        /// </summary>
        public override string CommandDescription =>
            string.Format(CultureInfo.InvariantCulture, LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "UNDO_REDO_MSGFORMAT"), _ingredientName, _recipeName);

        /// <summary>
        /// The parent path is passed as group then family.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationHelper.GetNavigationArgs(nameof (ViewKeys.IngredientEditor), ObjectType.Ingredient, new[] { _newPatch.ObjectId }, new[] { _groupId, _familyId });

        protected override ObjectType ObjectType => ObjectType.Ingredient;

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Resuming on the captured context keeps the later selection step on the caller's
            // context.
            var changes   = await  _service.ApplyPatchAsync(_newPatch, cancellationToken).ConfigureAwait(true);
            // Success means only that the service reported at least one change: an empty change
            // list, such as from a patch that alters nothing, returns false and skips selection.
            var isSuccess = changes.Count > 0;

            if (isSuccess)
            {
                await PerformObjectSelectionAsync(ChangeType.Updated, changes, cancellationToken).ConfigureAwait(true);
            }

            return isSuccess;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Same as redo but with the old patch, so an empty result from the revert also counts
            // as failure and selects nothing.
            var changes   = await  _service.ApplyPatchAsync(_oldPatch, cancellationToken).ConfigureAwait(true);
            var isSuccess = changes.Count > 0;

            if (isSuccess)
            {
                await PerformObjectSelectionAsync(ChangeType.Updated, changes, cancellationToken).ConfigureAwait(true);
            }

            return isSuccess;
        }
    }
}
