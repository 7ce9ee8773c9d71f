/*
 * Undo command for an alarm-mode property change that snapshots the affected objects before each
 * redo and then applies the new values as patches. Undo reads that snapshot back and restores only
 * the properties in PropertiesForUndo. Redo must therefore run before undo, because the backup
 * provider is created only there. CleanUp releases the current backup before the base cleanup
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;

using BelleRo.ScreenDesigner.Core.Contracts;

using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
	internal class AlarmModeResetCommand : ScreenElementPropertyChangeCommand
	{
		/// <summary>
		/// Only these property paths are restored from the backup on undo, so the column list,
		/// available columns and sort column roll back together with the alarm mode.
		/// </summary>
		private static readonly string[] PropertiesForUndo =
		{
			"Columns",
			"AlarmMode",
			"$AvailableColumns",
			"Sort.ColumnName",
		};

		private BackupProvider _backupProvider;

		public AlarmModeResetCommand(ApplyPatchParams setValueParams, Guid screenId)
				: base(setValueParams, screenId)
		{
		}

		protected override async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
		{
			// Reads every object stored by the backup that the last redo took.
			List<PropertyObject> store = await _backupProvider.DeserializePropertyObjectsAsync<PropertyObject>()
					.ToListAsync()
					.ConfigureAwait(continueOnCapturedContext: true);
			
			await editorContext.ScreenService.RestoreBackupAsync(store, ObjectIds, PropertiesForUndo)
					.ConfigureAwait(continueOnCapturedContext: true);

			// Reports success only when at least one element was passed in.
			return elements.Count > 0;
		}

		protected override async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
		{
			// Discards any earlier backup before taking a new one, so each redo snapshots the
			// state just before its patches are applied.
			_backupProvider?.CleanUp();
			_backupProvider = new BackupProvider(new GraphicObjectBackupData(StoreInfo, ScreenId, ObjectIds, true));
			await _backupProvider.CreateBackup().ConfigureAwait(continueOnCapturedContext: true);

			await editorContext.ScreenService.ApplyPatchesAsync(CreatePatches(elements, NewValues, editorContext.PatchFactory))
					.ConfigureAwait(continueOnCapturedContext: true);

			return elements.Count > 0;
        }

        public override void CleanUp()
        {
            _backupProvider?.CleanUp();

            base.CleanUp();
        }
    }
}
