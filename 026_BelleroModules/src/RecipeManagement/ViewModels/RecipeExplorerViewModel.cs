/*
 * Defines the undo/redo commands that the recipe explorer records for recipe families, groups,
 * recipes and ingredients. Each class specializes a generic base command (add, delete or insert by
 * backup, update by patch, or plain UndoCommand) and supplies the object type, localized singular
 * and plural labels, and the arguments for navigating to an editor view. The delete commands
 * override AddAsync so that models are added back through AddRangeAsync with IgnoreLimits set. The
 * family and group ids held by the ingredient and recipe commands mostly feed navigation. The
 * insert and swap commands also pass the group id to IRecipeService calls.
 */
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Modules.RecipeManagement.Helpers;
using Bellero.Shared;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    using Recipe = Domain.Core.RecipeManagement.Recipe;

    #region UndoCommand

    /// <summary>
    /// Adds ingredients using backup data. The family and group ids are used only to build
    /// navigation to the IngredientEditor for the owning group. The action defaults to Add.
    /// </summary>
    internal class AddIngredientsWithBackupCommand : AddPropertyObjectUndoCommandByBackup<Ingredient>
    {
        public AddIngredientsWithBackupCommand(IServiceBase serviceBase, Guid familyId, Guid groupId,
            IList<Ingredient> models, PropertyObjectBackupData backupData, UndoableAction actionType = UndoableAction.Add)
            : base(serviceBase, models, backupData, actionType)
        {
            _familyId = familyId;
            _groupId = groupId;
        }
        protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_INGREDIENT_LABEL", "Bellero.Recipe.Localization");
        protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_INGREDIENTS", "Bellero.Recipe.Localization");
        /// <summary>
        /// Collects the ObjectId of every Added entry and ignores other change types, so two Added
        /// entries and one Updated entry give a list of two ids. When GetChanges returns null, the
        /// ?. makes this method return null rather than an empty list.
        /// </summary>
        protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
        {
            var added = changes.GetChanges(ChangeType.Added);
            return added?.Select(i => i.ObjectId).ToList();

        }

        /// <summary>
        /// Navigates to the IngredientEditor with the group as the target object and the family as
        /// its parent, rather than to a single ingredient.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs("IngredientEditor", ObjectType.RecipeGroup, new Guid[] { _groupId }, new Guid[] { _familyId });
        }

        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.Ingredient;
            }
        }

        /// <summary>
        /// Left empty because the command holds only readonly Guids and nothing of its own to
        /// release.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }

        private readonly Guid _familyId;
        private readonly Guid _groupId;
    }

    /// <summary>
    /// Deletes recipe families from backup data. itemNameIfOneItem becomes ItemDescription, and the
    /// undoable action defaults to Deleted.
    /// </summary>
    internal class RecipeFamilyDeleteCommand : DeletePropertyObjectUndoCommandByBackup<RecipeFamily>
    {
        public RecipeFamilyDeleteCommand(IServiceBase serviceBase, PropertyObjectBackupData propertyObjectBackupData, string itemNameIfOneItem,UndoableAction undoableAction= UndoableAction.Deleted)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            ItemDescription = itemNameIfOneItem;
        }

        protected override string ItemDescription { get; }

        protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_FAMILY_LABEL", "Bellero.Recipe.Localization");
        protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_FAMILIES", "Bellero.Recipe.Localization");
        /// <summary>
        /// Returns null, so family deletions give no view to navigate to, unlike the ingredient and
        /// recipe commands.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return null;
        }

        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.RecipeFamily;
            }
        }

        protected override void InternalCleanUp()
        {
        }


        /// <summary>
        /// Adds the models back through AddRangeAsync with IgnoreLimits set to true, so the add is
        /// not bound by the service's add limits.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync(IList<RecipeFamily> models, CancellationToken cancellationToken = default(CancellationToken))
        {
            return ServiceBase.AddRangeAsync(models, new AddOperationOptions { IgnoreLimits = true }, cancellationToken);
        }

    }
    /// <summary>
    /// Has the same shape as the family delete command but for groups. Unlike the family command,
    /// the caller must always pass the undoable action because there is no default.
    /// </summary>
    internal class RecipeGroupDeleteCommand : DeletePropertyObjectUndoCommandByBackup<RecipeGroup>
    {
        public RecipeGroupDeleteCommand(IServiceBase serviceBase, PropertyObjectBackupData propertyObjectBackupData, string itemNameIfOneItem, UndoableAction undoableAction)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            ItemDescription = itemNameIfOneItem;
        }

        protected override string ItemDescription { get; }

        protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_GROUP_LABEL", "Bellero.Recipe.Localization");
        protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_GROUPS", "Bellero.Recipe.Localization");

        /// <summary>
        /// Returns null, so group deletions give no view to navigate to.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return null;
        }

        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.RecipeGroup;
            }
        }

        protected override void InternalCleanUp()
        {
        }


        /// <summary>
        /// Adds the groups back with IgnoreLimits set to true, matching the other delete commands.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync(IList<RecipeGroup> models, CancellationToken cancellationToken = default(CancellationToken))
        {
            return ServiceBase.AddRangeAsync(models, new AddOperationOptions { IgnoreLimits = true }, cancellationToken);
        }

    }
    /// <summary>
    /// Deletes ingredients from backup data. The family and group ids serve only the navigation
    /// arguments.
    /// </summary>
    internal class IngredientDeleteCommand : DeletePropertyObjectUndoCommandByBackup<Ingredient>
    {
        public IngredientDeleteCommand(IServiceBase serviceBase, Guid familyId, Guid groupId, PropertyObjectBackupData propertyObjectBackupData, string itemNameIfOneItem, UndoableAction undoableAction)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            _familyId = familyId;
            _groupId = groupId;
            ItemDescription = itemNameIfOneItem;
        }

        protected override string ItemDescription { get; }
        protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_INGREDIENT_LABEL", "Bellero.Recipe.Localization");
        protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_INGREDIENTS", "Bellero.Recipe.Localization");

        /// <summary>
        /// Opens the IngredientEditor on the group that held the deleted ingredients, with the
        /// family as the parent.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs("IngredientEditor", ObjectType.RecipeGroup, new []{_groupId}, new[] { _familyId });
        }

        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.Ingredient;
            }
        }

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Adds the ingredients back through AddRangeAsync with limits ignored. The group comes
        /// from the models themselves, because _groupId is not passed to this call.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync(IList<Ingredient> models, CancellationToken cancellationToken = default(CancellationToken))
        {
            return ServiceBase.AddRangeAsync(models, new AddOperationOptions {IgnoreLimits = true}, cancellationToken);
        }
        private readonly Guid _familyId;
        private readonly Guid _groupId;
    }
    /// <summary>
    /// Records a move up or down of one ingredient as an order swap between two ingredients in a
    /// group. Undo and redo both call the same swap, because swapping A and B twice gives back the
    /// first order.
    /// </summary>
    internal sealed class IngredientSwapOrderCommand : UndoCommand
    {
        public IngredientSwapOrderCommand(Guid familyId, Guid groupId, Guid ingredient1Id, Guid ingredient2Id, string name, bool moveDown, IServiceBase serviceBase)
            : base(serviceBase, UndoableAction.Updated,null)
        {
            _familyId = familyId;
            _groupId = groupId;
            _ingredient1Id = ingredient1Id;
            _ingredient2Id = ingredient2Id;
            _name = name;
            _moveDown = moveDown;
        }
        /// <summary>
        /// Builds the description from the localized moved-down or moved-up text, a space and the
        /// name. For example, with _moveDown true and the name "Salt", the result is the moved-down
        /// text followed by " Salt".
        /// </summary>
        public override string CommandDescription
        {
            get => RecipeViewModelHelper.GetLocalizationText(_moveDown ? "TXT_INGREDIENT_MOVED_DOWN" : "TXT_INGREDIENT_MOVED_UP", "Bellero.Recipe.Localization") + " " + _name;
        }
        /// <summary>
        /// Targets the first ingredient itself, with the group and family as parents, so the moved
        /// item is what gets shown.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs("IngredientEditor",
                ObjectType.Ingredient, new[] { _ingredient1Id }, new[]{ _groupId, _familyId });
        }
        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.Ingredient;
            }
        }
        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return SwapAsync(cancellationToken);
        }
        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return SwapAsync(cancellationToken);
        }
        /// <summary>
        /// The direct cast requires ServiceBase to be an IRecipeService, and it throws
        /// InvalidCastException when it is not. ConfigureAwait(true) runs the selection step on the
        /// captured context. The result is true only when the service reports at least one change.
        /// </summary>
        private async Task<bool> SwapAsync(CancellationToken cancellationToken)
        {
            var changes = await ((IRecipeService)ServiceBase).SwapOrderAsync(_ingredient1Id, _ingredient2Id, _groupId, cancellationToken).ConfigureAwait(true);
            await PerformObjectSelectionAsync(ChangeType.Updated, changes, cancellationToken).ConfigureAwait(true);
            return changes.Count > 0;
        }
        /// <summary>
        /// Starts from the arguments the base prepares and only forces AlwaysRefresh to true.
        /// </summary>
        protected override ObjectSelectionArg PrepareSelectionArgs(ChangeType changeType, ChangeInfoCollection changes)
        {
            var objectSelectionArg = base.PrepareSelectionArgs(changeType, changes);
            objectSelectionArg.AlwaysRefresh = true;
            return objectSelectionArg;
        }
        /// <summary>
        /// Reports only the first ingredient as changed, matching the navigation target. The second
        /// id is used only in the swap call.
        /// </summary>
        protected override ICollection<Guid> ChangedIds
        {
            get
            {
                return new[] { _ingredient1Id };
            }
        }
        private readonly Guid _familyId;
        private readonly Guid _groupId;
        private readonly Guid _ingredient1Id;
        private readonly Guid _ingredient2Id;
        private readonly string _name;
        private readonly bool _moveDown;
    }

    /// <summary>
    /// Updates one ingredient by patch. The name and property name become the description info, and
    /// the caller supplies the patch infos and the PatchFactory the base uses.
    /// </summary>
    internal class IngredientUpdateByPatchCommand : UpdateByPatchUndoCommand<Ingredient>
    {
        private readonly Guid _ingredientId;
        private readonly Guid _familyId;
        private readonly Guid _groupId;

        public IngredientUpdateByPatchCommand(Guid familyId, Guid groupId, Guid ingredientId, string name, string propertyName, IServiceBase serviceBase,
            IPatchFactory patchFactory, IList<PatchInfo> patchInfos)
            : base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(name, propertyName), UndoableAction.Updated)
        {
            _familyId = familyId;
            _groupId = groupId;
            _ingredientId = ingredientId;
            PatchFactory = patchFactory;
        }

        protected override IPatchFactory PatchFactory { get; }

        /// <summary>
        /// Navigates to the patched ingredient in the IngredientEditor, with the group and family
        /// as parents.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs("IngredientEditor", ObjectType.Ingredient, new[] { _ingredientId }, new[] { _groupId, _familyId });
        }

        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.Ingredient;
            }
        }

        protected override void InternalCleanUp()
        {
        }
    }

    /// <summary>
    /// Inserts ingredients at a given order. It needs an IRecipeService because InsertAsync calls
    /// InsertIngredientsAsync. The type check runs after the base constructor has already received
    /// serviceBase, and it throws ArgumentInvalid for any other service type.
    /// </summary>
    internal sealed class InsertIngredientsWithBackupCommand : InsertPropertyObjectUndoCommandByBackup<Ingredient>
    {
        public InsertIngredientsWithBackupCommand(IServiceBase serviceBase, IList<Ingredient> models, Guid familyId, Guid groupId, long startingOrderForInsert,
            PropertyObjectBackupData backupData, UndoableAction actionType = UndoableAction.Add)
            : base(serviceBase, models, startingOrderForInsert, backupData, actionType)
        {
            if (serviceBase is IRecipeService recipeService)
            {
                _service = recipeService;
            }
            else
            {
                throw Exceptions.ArgumentInvalid(nameof(serviceBase), " argument type should be IRecipeService");
            }
            _familyId = familyId;
            _groupId = groupId;
        }

        protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_INGREDIENT_LABEL", "Bellero.Recipe.Localization");
        protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_INGREDIENTS", "Bellero.Recipe.Localization");

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs("IngredientEditor", ObjectType.RecipeGroup,
                new[] { _groupId }, new[] { _familyId });
        }

        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.Ingredient;
            }
        }

        /// <summary>
        /// Inserts the models into _groupId starting at startingOrderForInsert. The operationOption
        /// value is wrapped in AddOperationOptions for the service call.
        /// </summary>
        protected override Task<ChangeInfoCollection> InsertAsync(IList<Ingredient> models,
            long startingOrderForInsert, AddOperationOption operationOption = AddOperationOption.None, CancellationToken cancellationToken = default(CancellationToken))
        {
            return _service.InsertIngredientsAsync(models, _groupId, startingOrderForInsert, new AddOperationOptions(operationOption), cancellationToken);
        }


        /// <summary>
        /// Left empty because the command owns nothing that needs releasing; the service reference
        /// comes from the caller.
        /// </summary>
        protected override void InternalCleanUp()
        {

        }

        private readonly Guid _familyId;
        private readonly Guid _groupId;
        private readonly IRecipeService _service;
    }

    /// <summary>
    /// Deletes recipes from backup data. The family and group ids are used only to navigate back to
    /// the owning group.
    /// </summary>
    internal class RecipeDeleteCommand : DeletePropertyObjectUndoCommandByBackup<Recipe>
    {
        public RecipeDeleteCommand(IServiceBase serviceBase, Guid familyId, Guid groupId,PropertyObjectBackupData propertyObjectBackupData, string itemNameIfOneItem, UndoableAction undoableAction)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            ItemDescription = itemNameIfOneItem;
            _familyId = familyId;
            _groupId = groupId;
        }

        protected override string ItemDescription { get; }
        protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_RECIPE_LABEL", "Bellero.Recipe.Localization");
        protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_RECIPES", "Bellero.Recipe.Localization");

        /// <summary>
        /// Opens the RecipeEditor on the owning group, with the family as the parent.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs("RecipeEditor", ObjectType.RecipeGroup,
                new[] { _groupId }, new[] { _familyId });
        }

        protected override ObjectType ObjectType
        {
            get
            {
                return ObjectType.Recipe;
            }
        }

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Adds the recipes back through AddRangeAsync with IgnoreLimits set to true, like the
        /// other delete commands.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync(IList<Recipe> models, CancellationToken cancellationToken = default(CancellationToken))
        {
            return ServiceBase.AddRangeAsync(models, new AddOperationOptions { IgnoreLimits = true }, cancellationToken);
        }

        private readonly Guid _familyId;
        private readonly Guid _groupId;
    }
    #endregion
}
