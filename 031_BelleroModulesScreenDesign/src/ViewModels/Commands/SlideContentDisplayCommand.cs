using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using static Bellero.Modules.ScreenDesign.ViewModels.Commands.UndoHelper;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Sets a numeric property that drives the slide count and resizes ContentIdList on each
    /// element to match, restoring both from a backup on undo.
    /// </summary>
    internal class SlideContentDisplayCommand : ScreenElementPropertyChangeCommand
    {
        /// <summary>
        /// Represents the minimum number of content IDs. Default value is 1.
        /// </summary>
        public const int MinimumContentIds = 1;

        /// <summary>
        /// Replaced on every redo, so undo always restores the state captured just before the most
        /// recent redo.
        /// </summary>
        private BackupProvider _backupProvider;

        public SlideContentDisplayCommand(ApplyPatchParams setValueParams, Guid screenId) : base(setValueParams, screenId)
        {
        }

        protected override async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // Restore the previous value
            return await PerformRestoreBackupAsync(_backupProvider, editorContext, ObjectIds, GetUndoablePropertiesForSlideContent()).ConfigureAwait(true);
        }

        protected override async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // Cleanup any previous backup
            _backupProvider?.CleanUp();

            // The backup is taken before any patch is applied, so it holds the pre-change values
            // that undo restores.
            _backupProvider = new BackupProvider(
                new GraphicObjectBackupData(StoreInfo, ScreenId, ObjectIds, true));

            await _backupProvider.CreateBackup().ConfigureAwait(true);

            // Update the content period
            IList<IPatch<PropertyObject>> patches = CreatePatches(elements, NewValues, editorContext.PatchFactory);

            foreach (var element in elements)
            {
                // A value that does not convert to an int becomes 0, which UpdatePatch treats as
                // no resize.
                int contentPeriod = NewValues.GetValue(element.Id).TryConvertToNumber<int>() ?? 0;
                // actualCount is the signed difference, for example requesting 5 with 3 present
                // gives actualCount 2 and oldCount 3.
                var (actualCount, oldCount) = GetContentIdCount(element, contentPeriod);

                var elementPatch = editorContext.PatchFactory.CreatePatch<PropertyObject>(element.Id);
                UpdatePatch("ContentIdList", elementPatch, contentPeriod, oldCount, actualCount);

                // Elements whose list needs no resize contribute no extra patch.
                if (elementPatch.Operations.Count > 0)
                {
                    patches.Add(elementPatch);
                }
            }

            await editorContext.ScreenService.ApplyPatchesAsync(patches).ConfigureAwait(true);

            return true;
        }

        /// <summary>
        /// Gets the properties that can be undone for a slide content.
        /// </summary>
        private IList<string> GetUndoablePropertiesForSlideContent()
        {
            // Undo must restore the list alongside the period property, or the two would be left
            // out of step.
            return new[] { PropertyName, "ContentIdList" };
        }

        public override void CleanUp()
        {
            _backupProvider?.CleanUp();

            base.CleanUp();
        }

        /// <summary>
        /// Adds or removes list items so the list length matches the requested period, for example
        /// period 5 with 3 items adds 2 items starting at index 3.
        /// </summary>
        private static void UpdatePatch(string dependentProperty, IPatch<PropertyObject> patch, object newValue, int oldCount, int actualCount)
        {
            int contentPeriod = newValue.TryConvertToNumber<int>() ?? 0;

            // Only update ContentIdList if the content period is greater than or equal to 1
            if (contentPeriod < MinimumContentIds || actualCount == 0)
            {
                return;
            }

            // Append or remove elements if the number of content Ids is out of sync
            if (contentPeriod > oldCount)
            {
                // The range reads as start index and item count, here from oldCount for
                // actualCount new items.
                patch.Add(
                    $"{dependentProperty}.{oldCount}-{actualCount}",
                    PropertyCopyOption.NewProperty);
            }
            else
            {
                // actualCount is negative here, for example period 2 with 5 items removes 3 items
                // starting at index 2.
                var startIndex = oldCount - Math.Abs(actualCount);
                patch.Remove($"{dependentProperty}.{startIndex}-{Math.Abs(actualCount)}");
            }
        }

        /// <summary>
        /// Gets the difference between the requested and the current number of content IDs, and the current number.
        /// </summary>
        internal static (int actualCount, int oldCount) GetContentIdCount(IElement slideContentDisplay, int newCount)
        {
            // Throws when ContentIdList is missing or not a list, so every element passed in must
            // carry that list property.
            if (!(slideContentDisplay.GetValue("ContentIdList") is IListProperty contentIds))
            {
                throw new ArgumentException("Property is not list type");
            }

            int currentCount = contentIds.Count;
            return (newCount - currentCount, currentCount);
        }
    }
}
