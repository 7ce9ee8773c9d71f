/*
 * Resets a struct property of screen elements to its defaults as an undoable command. Redo first
 * snapshots each element's struct property. It then builds one patch per element that sets every
 * non-default single-value sub-property to UnsetValue, and applies the patches. Undo turns the
 * snapshots back into patches by object id. The snapshot is taken once and dropped in CleanUp.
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
	internal class FontAttributeResetCommand : ScreenElementPropertyChangeCommand
	{
		/// <summary>
		/// One backup per element, in element-list order, taken on the first redo; null before that
		/// and again after CleanUp.
		/// </summary>
		private IList<StructPropertyValueBackup> _backup;

		public FontAttributeResetCommand(ApplyPatchParams setValueParams, System.Guid screenId)
			: base(setValueParams, screenId)
		{
		}

		public override string CommandDescription => ObjectName + " " + PropertyName + " " + LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", "Reset");

		protected override async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
		{
			IList<StructPropertyValueBackup> backup = _backup;
			// With no snapshot there is nothing to restore, so undo reports failure with false.
			if (backup == null || backup.Count == 0)
			{
				return false;
			}

			var patches = UndoHelper.CreatePatches<PropertyObject>(ObjectIds, backup, editorContext.PatchFactory);
			await editorContext.ScreenService.ApplyPatchesAsync(patches).ConfigureAwait(true);

			return true;
		}

		protected override async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
		{
			// The snapshot must come before the reset patches are applied, or it would record
			// values that are already unset.
			TakeBackup(elements);

			ICollection<IPatch<PropertyObject>> patches = CreateDefaultValuePatches(elements, editorContext);
			await editorContext.ScreenService.ApplyPatchesAsync(patches.ToList()).ConfigureAwait(true);

			return true;
		}

		private void TakeBackup(IList<IElement> elements)
		{
			// Only the first redo records state, so a redo after an undo keeps the original values
			// for the next undo.
			if (_backup != null)
			{
				return;
			}

			_backup = new List<StructPropertyValueBackup>(elements.Count);
			foreach (IElement element in elements)
			{
				// The cast throws if the property under PropertyName is not a struct property.
				var structProperty = (IStructProperty)element[PropertyName];
				_backup.Add(UndoHelper.CreateStructPropertyBackup(structProperty));
			}
		}

		private ICollection<IPatch<PropertyObject>> CreateDefaultValuePatches(IList<IElement> elements, ScreenEditorContext context)
		{
			return elements.Select(element =>
			{
				var model = element.To<GraphicVisualBase>().Model;
				IStructProperty structProperty = (IStructProperty)element[PropertyName];

				IPatch<PropertyObject> patch = context.PatchFactory.CreatePatch<PropertyObject>(model.UniqueId);

				structProperty.EnumerateAllProperties()
					.OfType<ISingleValueProperty>()
					.Where(p => !p.IsDefault())
					.ForEach(p => patch.Replace(p.FullName, UnsetValue.Value));

				return patch;
			}).ToList(elements.Count);
		}

		public override void CleanUp()
		{
			_backup = null;
			base.CleanUp();
		}
	}
}
