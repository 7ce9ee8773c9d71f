/*
 * Undo command for adding recipe groups from backup data. The base class does the work; this
 * subclass supplies the localized labels, the group object type and how added ids are read from a
 * change set. It returns no navigation target and has no cleanup of its own.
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
	internal class AddGroupsWithBackupCommand : AddPropertyObjectUndoCommandByBackup<RecipeGroup>
	{
		public AddGroupsWithBackupCommand(IServiceBase serviceBase, IList<RecipeGroup> models, PropertyObjectBackupData backupData, UndoableAction action)
			: base(serviceBase, models, backupData, action)
		{
		}

		protected override string ModuleDescriptionSingular => RecipeViewModelHelper.GetLocalizationText("BTN_GROUP_LABEL", "Bellero.Recipe.Localization");

		protected override string ModuleDescriptionPlural => RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_GROUPS", "Bellero.Recipe.Localization");

		protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
		{
			// Yields null rather than an empty list when GetChanges returns null; otherwise one
			// ObjectId per added change, in change order.
			return changes.GetChanges(ChangeType.Add)?.Select(i => i.ObjectId).ToList();
		}

		protected override NavigateToViewEventArgs GetViewToNavigateOverride()
		{
			return null;
		}

		protected override ObjectType ObjectType => ObjectType.RecipeGroupInfo;

		protected override void InternalCleanUp()
		{
		}
	}
}
