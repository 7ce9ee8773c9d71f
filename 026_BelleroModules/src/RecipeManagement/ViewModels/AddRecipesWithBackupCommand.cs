/*
 * Undo command for adding recipes from backup data, built on the same base class as the family and
 * group variants. Besides labels, object type and added-id extraction, it keeps the family and
 * group the recipes were added under. It uses them to point navigation at the recipe editor for
 * that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.Helpers;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
	using Recipe = Domain.Core.RecipeManagement.Recipe;
	internal class AddRecipesWithBackupCommand : AddPropertyObjectUndoCommandByBackup<Recipe>
	{
		/// <summary>
		/// Set once in the constructor and used only to build the navigation target.
		/// </summary>
		private readonly Guid _familyId;
		private readonly Guid _groupId;

		public AddRecipesWithBackupCommand(IServiceBase serviceBase, Guid familyId, Guid groupId, IList<Recipe> models, PropertyObjectBackupData backupData, UndoableAction action)
			: base(serviceBase, models, backupData, action)
		{
			_familyId = familyId;
			_groupId = groupId;
		}

		protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_RECIPE_LABEL", "Bellero.Recipe.Localization");

		protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_RECIPES", "Bellero.Recipe.Localization");

		protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
		{
			// Null when GetChanges returns null; otherwise the ObjectIds of the added changes.
			return changes.GetChanges(ChangeType.Add)?.Select(i => i.ObjectId).ToList();
		}

		protected override NavigateToViewEventArgs GetViewToNavigateOverride()
		{
			return NavigationHelper.GetNavigationArgs("RecipeEditor", ObjectType.RecipeGroupInfo, new[] { _groupId }, new[] { _familyId }, null);
		}
		
		protected override ObjectType ObjectType => ObjectType.RecipeInfo;

		protected override void InternalCleanUp()
		{
		}
	}
}
