/*
 * Undo command for property edits applied to recipe groups as patches. It records the parent
 * family and whether the edit came from an editor, and uses both to build its navigation target.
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
	internal class GroupUpdateByPatchCommand : UpdateByPatchUndoCommand<RecipeGroup>
	{
		private readonly Guid _parentId;
		private readonly bool _updateFromEditor;

		public GroupUpdateByPatchCommand(String name, string propertyName, Guid parentId, IServiceBase serviceBase, IPatchFactory patchFactory, IList<PatchInfo> patchInfos, bool updateFromEditor)
			: base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(name, propertyName), UndoableAction.Update)
		{
			_parentId = parentId;
			_updateFromEditor = updateFromEditor;
			PatchFactory = patchFactory;
		}

		protected override IPatchFactory PatchFactory { get; }

		protected override NavigateToViewEventArgs GetViewToNavigateOverride()
		{
			// Edits from the editor lead to the family editor and others to the group explorer,
			// with the parent id scoping the selected groups. An empty patch list, or a first
			// patch with no property, makes First throw.
			return NavigationHelper.GetNavigationArgs(_updateFromEditor ? "RecipeFamilyEditor" : "RecipeGroupExplorer",
				ObjectType.RecipeGroupInfo, PatchesInfo.Select(x => x.ObjectInfo.UniqueId).ToList(), new[] { _parentId }, PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName);
		}

		protected override ObjectType ObjectType => ObjectType.RecipeGroupInfo;

		protected override void InternalCleanUp()
		{
		}
	}
}
