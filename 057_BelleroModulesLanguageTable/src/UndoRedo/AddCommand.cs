/*
 * Adds language tables or language texts as an undoable step, and removes them again on undo. The
 * first Add call inserts the models passed to the constructor and records the ids that the change
 * collection reports as added. It then drops the in-memory models, so each later Add rebuilds them
 * from the JSON temp file in the backup folder. Delete removes the recorded ids of TModel and then
 * any recorded text ids, so Add must run before Delete. The count and name captured during Add
 * feed the localized command description.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;

#nullable enable

namespace Bellero.Modules.LanguageTable.UndoRedo
{
    internal sealed class AddCommand<TModel> : AddUndoCommandByBackup<TModel>
        where TModel : class
    {
        /// <summary>
        /// Shared with the base class. The first Add overwrites its Ids, and those are the ids
        /// Delete removes.
        /// </summary>
        private readonly BackupDataWithIds _backupData;
        /// <summary>
        /// Models from the caller. They stay non-null only until the first Add, which switches
        /// later adds to the backup file.
        /// </summary>
        private IList<TModel>? _models;
        private int _count;
        private string? _name;
        private AddOperationOption _addOperationOption;
        /// <summary>
        /// Text ids reported as added alongside tables, removed after the main ids on undo. On the
        /// first add of texts it stays null, because the text ids go into the backup Ids instead.
        /// </summary>
        private ICollection<Guid>? _addedTextIds;

        public AddCommand(
            IServiceBase serviceBase,
            BackupDataWithIds backupData,
            IList<TModel>? models,
            UndoableAction undoActionType = UndoableAction.Undo) : base(serviceBase, backupData, undoActionType)
        {
            _backupData = backupData;
            _models = models;
            // The first AddAsync passes DoNotPersist, and AddAsync then resets this to None for
            // every later add.
            _addOperationOption = AddOperationOption.DoNotPersist;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return LanguageUndoRedoHelper.GetNavigationArgs();
        }

        protected override ObjectType ObjectType
        {
            get
            {
                // Any TModel other than LanguageTable is reported as LanguageText.
                return typeof(TModel) == typeof(Domain.Core.LanguageManagement.LanguageTable)
                    ? ObjectType.LanguageTable
                    : ObjectType.LanguageText;
            }
        }

        /// <summary>
        /// Deletes TModel items first and texts second. A null or empty text id collection skips
        /// the second call.
        /// </summary>
        private async Task DeleteAsync(ICollection<Guid> tableIds, ICollection<Guid>? textIds, CancellationToken cancellationToken = default)
        {
            // Remove all added items
            await ServiceBase.DeleteByIdsAsync<TModel>(tableIds, null, cancellationToken).ConfigureAwait(true);

            // Remove all added texts
            if (textIds?.Count > 0)
            {
                await ServiceBase.DeleteByIdsAsync<LanguageText>(textIds, null, cancellationToken).ConfigureAwait(true);
            }
        }

        private Task<ChangeInfoCollection> AddAsync(IList<TModel> models, CancellationToken cancellationToken = default)
        {
            var changeInfo = ServiceBase.AddRangeAsync(models, new AddOperationOptions(_addOperationOption), cancellationToken);
            // The options object is built before the reset, so only the first add uses
            // DoNotPersist.
            _addOperationOption = AddOperationOption.None;
            return changeInfo;
        }

        public override string CommandDescription => GetDefaultDescription();

        private IEnumerable<TModel> DeserializeModel() => JsonTextParser.DeserializeFromFile<List<TModel>>(Path.Combine(BackupFolderPath, UndoRedoConstants.UndoRedoDataTempFileName));

        protected override void InternalCleanUp()
        {
        }

        private void SetDescriptionCountAndName(ICollection<TModel> models)
        {
            _count = models.Count;
            // The name is looked up only for a single model, because only the singular description
            // shows it.
            if (_count == 1)
            {
                _name = LanguageUndoRedoHelper.GetName(models);
            }
        }

        protected override async Task<bool> Add(CancellationToken cancellationToken)
        {
            if (_models is not null)
            {
                var changes = await AddAsync(_models, cancellationToken).ConfigureAwait(true);
                if (typeof(TModel) == typeof(Domain.Core.LanguageManagement.LanguageTable))
                {
                    (_backupData.Ids, _addedTextIds) = GetAddedIdsFromChanges(changes);
                }
                else
                {
                    _backupData.Ids = GetTextIds(changes);
                }
                SetDescriptionCountAndName(_models);
                // Clearing the models makes each later Add, after an undo, rebuild them from the
                // backup file instead.
                _models = null;
            }
            else
            {
                var models = DeserializeModel().ToList();
                SetDescriptionCountAndName(models);
                // Only the text ids are refreshed here; the backup Ids keep the values from the
                // first add.
                var descriptor = GetAddedIdsFromChanges(await AddAsync(models, cancellationToken).ConfigureAwait(true));
                _addedTextIds = descriptor.Item2;
            }

            return true;
        }

        private static ICollection<Guid> GetTextIds(ChangeInfoCollection changes)
        {
            var changeInfo = changes.GetChanges(ChangeType.Added);
            if (changeInfo is null)
            {
                return Array.Empty<Guid>();
            }

            // The HashSet drops repeated ids, so two Added entries for one text yield a single id.
            var textIdList = new HashSet<Guid>();
            foreach (var change in changeInfo)
            {
                if (change.ObjectType == ObjectType.LanguageText)
                {
                    textIdList.Add(change.ObjectId);
                }
            }

            return textIdList;
        }

        private static (ICollection<Guid>? tableIds, ICollection<Guid>? textIds) GetAddedIdsFromChanges(ChangeInfoCollection changes)
        {
            var changeInfo = changes.GetChanges(ChangeType.Added);
            if (changeInfo is null)
            {
                // No Added entries at all gives two nulls, whereas GetTextIds returns an empty
                // array in that case.
                return (null, null);
            }

            var tableIdList = new HashSet<Guid>();
            var textIdList = new HashSet<Guid>();

            foreach (var change in changeInfo)
            {
                if (change.ObjectType == ObjectType.LanguageTable)
                {
                    tableIdList.Add(change.ObjectId);
                }
                else if (change.ObjectType == ObjectType.LanguageText)
                {
                    textIdList.Add(change.ObjectId);
                }
            }

            return (tableIdList, textIdList);
        }

        protected override async Task<bool> Delete(CancellationToken cancellationToken)
        {
            // Delete depends on Add having filled the backup Ids.
            if (_backupData?.Ids == null)
            {
                throw new InvalidOperationException("Backup data Id cannot be null");
            }

            await DeleteAsync(_backupData.Ids, _addedTextIds, cancellationToken).ConfigureAwait(true);

            return true;
        }

        private string GetDefaultDescription()
        {
            // Paste uses its own button label; every other action type uses the add label.
            var templateType = UndoActionType == UndoableAction.Paste ? "BTN_PASTE_LABEL" : "BTN_ADD_LABEL";

            var actionDescription = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", templateType );
            // Example: one table named T gives the action label, the singular title and T; three
            // texts give the action label, 3 and the plural title.
            if (_count == 1)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", actionDescription, LanguageUndoRedoHelper.GetModuleDescriptionSingular<TModel>(), _name);
            }
            return string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", actionDescription, _count, LanguageUndoRedoHelper.GetModuleDescriptionPlural<TModel>());
        }
    }
}
