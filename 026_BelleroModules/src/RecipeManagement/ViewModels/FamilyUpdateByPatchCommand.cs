/*
 * Undo command for property edits applied to recipe families as patches, labelled with a name and
 * property name, that navigates back to the family explorer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.Helpers;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
	internal class FamilyUpdateByPatchCommand : UpdateByPatchUndoCommand<RecipeFamily>
	{
		public FamilyUpdateByPatchCommand(String name, string propertyName, IServiceBase serviceBase, IPatchFactory patchFactory, IList<PatchInfo> patchInfos)
			: base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(name, propertyName), UndoableAction.Update)
		{
			PatchFactory = patchFactory;
		}

		protected override IPatchFactory PatchFactory { get; }

		protected override NavigateToViewEventArgs GetViewToNavigateOverride()
		{
			// Selects every patched family and focuses the property of the first patch. This needs
			// at least one patch whose first entry has a property info, otherwise First throws.
			return NavigationHelper.GetNavigationArgs("RecipeFamilyExplorer", ObjectType.RecipeFamilyInfo, PatchesInfo.Select(x => x.ObjectInfo.UniqueId).ToList(), null, PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName);
		}

		protected override ObjectType ObjectType => ObjectType.RecipeFamilyInfo;

		protected override void InternalCleanUp()
		{
		}
	}
}
