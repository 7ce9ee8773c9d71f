/*
 * Resets a list property of screen elements, such as a set of stops, to its default length and
 * values as an undoable command. Redo snapshots each element's list once. It then builds one patch
 * per element that trims or pads the list to its default element count and unsets every
 * non-default single-value entry. Undo rebuilds patches from the snapshots by element and
 * PropertyName and applies them. CleanUp drops the snapshot, after which undo returns false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelleRo.ScreenDesigner.Core.Contracts;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
	internal class GradientStopsResetCommand : ScreenElementPropertyChangeCommand
	{
		private IList<ListPropertyBackup> _backup;

		public GradientStopsResetCommand(ApplyPatchParams setValueParams, System.Guid screenId)
			: base(setValueParams, screenId)
		{
		}

		public override string CommandDescription => ObjectName + " " + PropertyName + " " + LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", "Reset");

		protected override async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
		{
			IList<ListPropertyBackup> backup = _backup;
			// Without a snapshot, taken only by redo and cleared by CleanUp, undo returns false
			// and changes nothing.
			if (backup == null || backup.Count == 0)
			{
				return false;
			}

			IList<IPatch<PropertyObject>> patches = UndoHelper.CreatePatches<PropertyObject>(elements, backup, PropertyName, editorContext.PatchFactory);
			await editorContext.ScreenService.ApplyPatchesAsync(patches).ConfigureAwait(true);

			return true;
		}

		protected override async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
		{
			// Taken before the reset so the snapshot holds the list as it was, including any
			// surplus items.
			TakeBackup(elements);

			ICollection<IPatch<PropertyObject>> patches = CreateDefaultValuePatches(elements, editorContext);
			await editorContext.ScreenService.ApplyPatchesAsync(patches.ToList()).ConfigureAwait(true);

			return true;
		}

		private ICollection<IPatch<PropertyObject>> CreateDefaultValuePatches(IList<IElement> elements, ScreenEditorContext context)
		{
			var patches = new List<IPatch<PropertyObject>>(elements.Count);
			foreach (IElement element in elements)
			{
				var model = element.To<GraphicVisualBase>().Model;
				IListProperty listProperty = (IListProperty)element[PropertyName];

				var patch = context.PatchFactory.CreatePatch<PropertyObject>(model.UniqueId);
				// The list length is read before the patch is applied, so the counts describe the
				// current state.
				var existedElementCount = listProperty.Count;
				var defaultElementCount = listProperty.GetDefaultElementCount();
				if (existedElementCount > defaultElementCount)
				{
					// The path holds the first surplus index and the surplus count: with 5
					// existing items and a default of 3 it is PropertyName.3-2.
					patch.Remove($"{PropertyName}.{defaultElementCount}-{existedElementCount - defaultElementCount}");
				}
				else if (existedElementCount < defaultElementCount)
				{
					// With 1 existing item and a default of 3, the path is PropertyName.1-2,
					// adding 2 items from index 1.
					patch.Add($"{PropertyName}.{existedElementCount}-{defaultElementCount - existedElementCount}", PropertyCopyOption.None);
				}

				// This walks the list as it stands before the patch, so items that the same patch
				// removes can also get unset entries.
				listProperty.EnumerateAllProperties()
					.OfType<ISingleValueProperty>()
					.Where(p => !p.IsDefault())
					.ForEach(p => patch.Replace(p.FullName, UnsetValue.Value));

				patches.Add(patch);
			}

			return patches;
		}

		private void TakeBackup(IList<IElement> elements)
		{
			// Later redos reuse the first snapshot; retaking it after an undo would be needed only
			// if the list had changed in between.
			if (_backup != null)
			{
				return;
			}

			_backup = new List<ListPropertyBackup>(elements.Count);
			foreach (IElement element in elements)
			{
				var structListProperty = (IListProperty)element[PropertyName];
				_backup.Add(UndoHelper.CreateStructListPropertyBackup(structListProperty));
			}
		}

		public override void CleanUp()
		{
			_backup = null;
			base.CleanUp();
		}
	}
}
