/*
 * Undoable command that toggles one of three column flags of an ingredient viewer and adds or
 * removes the matching entries in its Columns list. Each redo first backs up the affected objects
 * through GraphicObjectBackupData, then builds one patch per element from that element's stored
 * value and applies the patches. Undo restores the backed-up objects, limited to the four
 * properties in PropertiesForUndo. The backup provider is recreated on every redo and released in
 * CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Bellero.Main.Localization;
using Bellero.UI.Shared.Interfaces;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Designer.Entries;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Bellero.Core.TabManagement;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class IngredientViewerColumnCommand : ScreenElementPropertyChangeCommand
    {
        #region Constructors

        /// <summary>
        /// Accepts only the three flag names; any other property throws ArgumentOutOfRangeException
        /// naming PropertyFullName.
        /// </summary>
        internal IngredientViewerColumnCommand(ApplyPatchParams setValueParams, Guid screenId)
            : base(setValueParams, screenId)
        {
            var propertyFullName = setValueParams.PropertyFullName;
            if (propertyFullName != nameof(IngredientViewer.ShowComparedValue)
                && propertyFullName != nameof(IngredientViewer.ShowComparedResult)
                && propertyFullName != nameof(IngredientViewer.ShowMinMaxValue))
            {
                throw new ArgumentOutOfRangeException(nameof(ApplyPatchParamsBase.PropertyFullName));
            }
        }

        #endregion
  
        #region Override

        protected override async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // Reads the objects saved by the most recent redo and restores only PropertiesForUndo
            // on ObjectIds.
            var items = await _backupProvider.DeserializePropertyObjectsAsync<PropertyObject>().ToListAsync().ConfigureAwait(true);
            await editorContext.ScreenService.RestoreBackupAsync(items, ObjectIds, PropertiesForUndo)!.ConfigureAwait(true);
            return true;
        }

        protected override async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // The previous backup is released before a new one is taken, so undo always returns to
            // the state just before the latest redo.
            _backupProvider?.CleanUp();
            _backupProvider = new BackupProvider(new GraphicObjectBackupData(StoreInfo, ScreenId, ObjectIds));
            await _backupProvider.CreateBackup().ConfigureAwait(true);
            var patches = CreatePatches(elements, NewValues, editorContext.PatchFactory);
            await editorContext.ScreenService.ApplyPatchesAsync(patches)!.ConfigureAwait(true);
            return true;
        }

        /// <summary>
        /// Adds one Replace operation to the patch for each name and value pair, in the order
        /// given.
        /// </summary>
        protected void UpdatePatch(IPatch<PropertyObject> patch, IEnumerable<(string PropertyFullName, object? Value)> propertyValues)
        {
            foreach (var (propertyFullName, value) in propertyValues)
            {
                patch.Replace(propertyFullName, value);
            }
        }

        protected List<IPatch<PropertyObject>> CreatePatches(IList<IElement> elements, object? value, IPatchFactory patchFactory)
        {
            var patches = new List<IPatch<PropertyObject>>(elements.Count);
            // Any value that is not an UndoRedoValueCollection yields an empty list, so the redo
            // applies no patches.
            if (value is not UndoRedoValueCollection collection)
            {
                return patches;
            }
            return elements.Select(element =>
            {
                // Each element's own value is converted to bool; a value that cannot be converted
                // counts as false.
                var @bool = PrimitiveValueConverter.TryConvertToBool(collection.GetValue(element.Id)) ?? default;
                var patch = patchFactory.CreatePatch<PropertyObject>(element.Id);
                return PreparePatch(element, patch, @bool);
            }).ToList(elements.Count);
        }

        protected IPatch<PropertyObject> PreparePatch(IElement element, IPatch<PropertyObject> patch, bool value)
        {
            // Throws ArgumentException when Columns is not a list property.
            if (element.GetValue(nameof(IngredientViewer.Columns)) is not IListProperty columns)
            {
                throw new ArgumentException("Property is not list type");
            }

            // Column layout: two fixed columns, then min/max (two columns), then compared value,
            // then compared result. The index is where the toggled column begins; it moves down by
            // two when min/max is hidden, since the compared columns then sit two places earlier.
            var index = 0;
            // Current flags are read first; the flag being changed is then overwritten with the
            // new value so the column count reflects the result.
            var showComparedValue = element.GetValueOrDefault<bool>(nameof(IngredientViewer.ShowComparedValue));
            var showComparedResult = element.GetValueOrDefault<bool>(nameof(IngredientViewer.ShowComparedResult));
            var showMinMaxValue = element.GetValueOrDefault<bool>(nameof(IngredientViewer.ShowMinMaxValue));
            
            if (PropertyName == nameof(IngredientViewer.ShowMinMaxValue))
            {
                index = 2;
                showMinMaxValue = value;
                patch.Replace(PropertyName, value);
            }
            else if (PropertyName == nameof(IngredientViewer.ShowComparedValue))
            {
                index = 4; 
                if (!showMinMaxValue)
                {
                    index -= 2;
                }
                showComparedValue = value;
                // Hiding the compared value also hides the compared result; showing it keeps the
                // result's current setting.
                showComparedResult = value && showComparedResult;
                patch.Replace(PropertyName, value);
                patch.Replace(nameof(IngredientViewer.ShowComparedResult), showComparedResult);
            }
            else
            {
                // Setting ShowComparedResult only takes effect when the compared value is shown;
                // true with ShowComparedValue false stays false.
                index = 5;
                if (!showMinMaxValue)
                {
                    index -= 2;
                }
                showComparedResult = showComparedValue && value;
                patch.Replace(nameof(IngredientViewer.ShowComparedResult), showComparedResult);
            }

            // Expected count is 2 fixed columns, plus 1 for each compared flag, plus 2 for
            // min/max; with all shown this is 6.
            var columnCount = 2;
            if (showComparedValue)
            {
                columnCount += 1;
            }
            
            if (showComparedResult)
            {
                columnCount += 1;
            }

            if (showMinMaxValue)
            {
                columnCount += 2;
            }

            // Example: 6 columns and min/max hidden gives an expected 4 and diff 2, so the path
            // "Columns.2-2" removes them. With min/max hidden and 2 columns, showing the compared
            // value gives an expected 3 and diff -1, so "Columns.2-1" adds one at index 2.
            var diff = columns.Count - columnCount;
            if (diff > 0)
            {
                patch.Remove($"{nameof(IngredientViewer.Columns)}.{index}-{diff}");
            }
            else if (diff < 0)
            {
                patch.Add($"{nameof(IngredientViewer.Columns)}.{index}-{Math.Abs(diff)}", PropertyCopyOption.None);
            }

            return patch;
        }

        /// <inheritdoc />
        public override void CleanUp()
        {
            // Releases the backup data before the base clean-up runs.
            _backupProvider?.CleanUp();
            base.CleanUp();
        }

        #endregion
      
        #region Fields
        private BackupProvider? _backupProvider;
        /// <summary>
        /// Columns is included because redo changes the list as well as the flags.
        /// </summary>
        private static readonly string[] PropertiesForUndo =
        {
            nameof(IngredientViewer.ShowComparedValue),
            nameof(IngredientViewer.ShowComparedResult),
            nameof(IngredientViewer.ShowMinMaxValue),
            nameof(IngredientViewer.Columns)
        };
        #endregion
    }
}
