/*
 * Undo entry for a change in the text-script editor, whose backup is the editor's serialized data
 * passed in as a string. The description is a localized format string filled with the caller's
 * parameters. Undo and redo both read the backed-up file from the backup folder and hand it to the
 * editor found for the stored context, differing only in the flag passed. Navigation targets the
 * text-script view of that context's screen. InitializeAsync starts the backup through the base
 * class and returns its task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.Annotations;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.Shared;
using Bellero.Shared.Serialization;
using Bellero.UI.Shared;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.TextScripting;

namespace Bellero.Modules.ScreenDesign.TextScripting.ViewModels
{
    internal class TextScriptUndoCommand : UndoCommandByBackup
    {
        /// <summary>
        /// Key of the localized description, also used as the format text when no translation is
        /// found.
        /// </summary>
        private readonly string _localizationKey;
        private readonly object[] _params;
        private readonly Context _context;

        private readonly IScriptViewManager _scriptViewManager;
        

        public TextScriptUndoCommand(
            [NotNull] TextScriptUndoDescriptionInfo textScriptUndoDescriptionInfo,
            string dataAsString,
            Context context,
            [NotNull] IScriptViewManager scriptViewManager) : base(null, new SerializedBackupData(){ SerializedData = dataAsString},
            UndoableAction.DoubleClickReplace)
        {
            if (textScriptUndoDescriptionInfo == null)
            {
                throw new System.ArgumentNullException(nameof(textScriptUndoDescriptionInfo));
            }

            _localizationKey = textScriptUndoDescriptionInfo.Type;
            // A null parameter list becomes an empty array, so the format call always receives an
            // array.
            _params = textScriptUndoDescriptionInfo.Params ?? Array.Empty<object>();
            _context = context;
            // Only the manager is required; the context is stored unchecked.
            _scriptViewManager = scriptViewManager ?? throw Exceptions.ArgumentNull(nameof(scriptViewManager));
        }

        public Task InitializeAsync()
        {
            return CreateBackup();
        }

        /// <summary>
        /// Example: a localized text "Replace {0}" with parameters ["x"] gives "Replace x".
        /// </summary>
        public override string CommandDescription => string.Format(LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", _localizationKey) ?? _localizationKey, _params);

        protected override async Task<bool> UndoOverrideAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var serializedData = Serializer.DeserializeFromFile(Path.Combine(BackupFolderPath, UndoRedoConstants.UndoRedoDataTempFileName));
            // True selects the undo path. ConfigureAwait(true) resumes on the captured context
            // after the editor finishes.
            await _scriptViewManager.GetTextScriptEditor(_context).PerformUndoCommandAsync(true, serializedData).ConfigureAwait(true);
            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var serializedData = Serializer.DeserializeFromFile(Path.Combine(BackupFolderPath, UndoRedoConstants.UndoRedoDataTempFileName));
            // False selects the redo path with the same backed-up data.
            await _scriptViewManager.GetTextScriptEditor(_context).PerformUndoCommandAsync(false, serializedData).ConfigureAwait(true);
            return true;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Uses section index -1 together with the context's screen id.
            return NavigationHelper.GetTextScriptNavigationArgs(
                    new SectionIdentifier(-1, _context.ScreenId));
        }

        /// <summary>
        /// Marks the entry as belonging to text scripts.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.TextScript;

        protected override void InternalCleanUp()
        {
            // Deletes the backup, releasing the stored data once the command is discarded.
            base.InternalCleanUp();
        }
    }
}
