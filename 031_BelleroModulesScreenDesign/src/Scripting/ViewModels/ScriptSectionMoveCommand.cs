/*
 * Undoable command that moves a script section of one screen from one index to another. Redo moves
 * source to target and undo moves target back to source, both through MoveSectionAsync. Each move
 * opens the screen's block editor, moves the section in its service and then applies the same move
 * to the view model's Items, so the view follows the stored order; if the service call throws,
 * Items is left as it was and the exception propagates to the caller.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.ViewModels;
using static Bellero.ScreenDesign.Localization.LocalizedStrings;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class ScriptSectionMoveCommand : UndoCommand
    {
        private int _currentIndex;

        public Guid   ScreenId          { get; }
        public int    SourceSectionIndex { get; }
        public int    TargetSectionIndex { get; }

        public ScriptSectionMoveCommand(Guid screenId, int sourceSectionIndex, int targetSectionIndex)
        {
            ScreenId           = screenId;
            SourceSectionIndex = sourceSectionIndex;
            TargetSectionIndex = targetSectionIndex;
            _currentIndex      = sourceSectionIndex;
        }

        public override string CommandDescription
        {
            get
            {
                var descriptionFormat = LocalizationTextProvider.Default.GetLocalizedText(
                        "Bellero.ScreenDesign.Localization", nameof(MOVE_SECTION));
                // The localized MOVE_SECTION format receives the source index and then the target
                // index as its arguments.
                return string.Format(CultureInfo.CurrentCulture, descriptionFormat, SourceSectionIndex, TargetSectionIndex);
            }
        }

        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return MoveSectionAsync(TargetSectionIndex, SourceSectionIndex, cancellationToken);
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return MoveSectionAsync(SourceSectionIndex, TargetSectionIndex, cancellationToken);
        }

        /// <summary>
        /// Returns true once both steps finish; failure surfaces only as an exception.
        /// </summary>
        private async Task<bool> MoveSectionAsync(int sourceIndex, int targetIndex, CancellationToken cancellationToken)
        {
            var context = await ScreenDesignContext.Instance.OpenBlockEditorAsync(ScreenId, cancellationToken).ConfigureAwait(true);
            await context.Service.MoveSectionAsync(sourceIndex, targetIndex, cancellationToken).ConfigureAwait(true);
            context.ViewModel.Items.Move(sourceIndex, targetIndex);

            // Remembers the index this move started from; GetViewToNavigateOverride builds its
            // section navigation target from it.
            _currentIndex = sourceIndex;
            return true;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetBlockNavigationArgs(new SectionIdentifier(_currentIndex, ScreenId));
        }

        protected override Domain.Core.Common.ObjectType ObjectType => Domain.Core.Common.ObjectType.Screen;
    }
}
