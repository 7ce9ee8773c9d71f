/*
 * Explorer node that shows all languages, with the number of language tables and language texts in
 * its label. The counts load lazily on the first DisplayName read. They reload whenever a
 * modification notice reports added or changed tables or texts. Each reload raises a change
 * notification for DisplayName so the label refreshes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;

#nullable enable

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public class LanguageExplorerItem : ExplorerItemBase, IRequiresObjectModifiedNotification
    {
        private readonly ILanguageService _service;
        /// <summary>
        /// -1 marks a count that has not been loaded yet.
        /// </summary>
        private int _tableCount = -1;
        private int _textCount = -1;

        public LanguageExplorerItem(ExplorerItemViewModelBase root, ExplorerNode? parent, ILanguageService service) : base(root, parent)
        {
            _service = service;
        }

        public override string DisplayName
        {
            get
            {
                // The two count queries start only while both counts are still unloaded, and they
                // are not awaited. The label returned meanwhile shows -1 until their notifications
                // replace it.
                if (_tableCount == -1 && _textCount == -1)
                {
                    UpdateTableCount();
                    UpdateTextCount();
                }
                // Example: 4 tables and 120 texts produce the localized title followed by (4 x
                // 120).
                return FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.LanguageTable.Localization", "TXT_LANGUAGE_ALLLANGUAGES")} ({_tableCount} x {_textCount})");
            }
        }

        public override string IconName => "Folder";

        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (IsChanged(objectModifiedEventArgs, ChangeType.Changed, ObjectType.LanguageTable) ||
                IsChanged(objectModifiedEventArgs, ChangeType.Added, ObjectType.LanguageTable))
            {
                await UpdateTableCount().ConfigureAwait(true);
            }

            if (IsChanged(objectModifiedEventArgs, ChangeType.Changed, ObjectType.LanguageText) ||
                IsChanged(objectModifiedEventArgs, ChangeType.Added, ObjectType.LanguageText))
            {
                await UpdateTextCount().ConfigureAwait(true);
            }
        }

        private static bool IsChanged(ObjectModifiedEventArgs args, ChangeType changeType, ObjectType objectType)
        {
            var changes = args.ChangeInfo.GetChanges(changeType);
            // A missing change list for the given change type counts as no change.
            return changes?.Any(x => x.ObjectType == objectType) ?? false;
        }

        private async Task UpdateTableCount()
        {
            var count = await _service.GetAllCountAsync<Domain.Core.LanguageManagement.LanguageTable>().ConfigureAwait(true);
            _tableCount = count;
            OnPropertyChanged(nameof(DisplayName));
        }

        private async Task UpdateTextCount()
        {
            var count = await _service.GetAllCountAsync<LanguageText>().ConfigureAwait(true);
            _textCount = count;
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
