/*
 * Undoable delete or cut of language tables or language texts, built on a backup-based base
 * command. Add restores the deleted objects from a JSON backup file, and Delete removes them by
 * their Guid ids. Redo and undo also keep the target's "Preferences.LanguageID" consistent. The
 * target's language id is captured at construction. If a redo finds that this language is among
 * those deleted, it sets a flag. A later undo then patches the captured id back onto the target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.LanguageTable.UndoRedo
{
    /// <summary>
    /// TModel selects both the service calls and the reported ObjectType.
    /// </summary>
    internal sealed class DeleteCommand<TModel> : DeleteUndoCommandByBackup<TModel>
        where TModel : class, IUniqueModel
    {
        private readonly string _deletedObjectName;
        private readonly ICollection<Guid> _ids;
        private readonly long? _targetLanguageId;
        private readonly Target _target;
        private readonly IServiceClientFactory _serviceClientFactory;
        private bool _updateTargetLanguage;

        public DeleteCommand(ICollection<Guid> ids, IServiceBase serviceBase, BackupData propertyObjectBackupData, string deletedObjectName, IServiceClientFactory serviceClientFactory,Target target, UndoableAction undoableAction) : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            _ids = ids;
            
            _deletedObjectName = deletedObjectName;
            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            _target = target ?? throw new ArgumentNullException(nameof(target));
            // Captured once, so undo restores the value as it was before the first redo, even
            // after redo has repointed the target.
            _targetLanguageId = target.GetValueOrDefault<long?>( "Preferences.LanguageID");
        }

        public override string CommandDescription => GetDefaultDescription();

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return LanguageUndoRedoHelper.GetNavigationArgs();
        }

        /// <summary>
        /// Any TModel other than LanguageTable is reported as LanguageText.
        /// </summary>
        protected override ObjectType ObjectType => typeof(TModel) == typeof(Domain.Core.LanguageManagement.LanguageTable) ? ObjectType.LanguageTable : ObjectType.LanguageText;
        

        protected override void InternalCleanUp()
        {
            
        }

        /// <summary>
        /// Re-adds the objects read from the backup file with IgnoreLimits set. It returns true
        /// only if the change set holds at least one Created change; a null change list yields
        /// false.
        /// </summary>
        protected override async Task<bool> Add(CancellationToken cancellationToken)
        {
            var backupData = GetBackupData();
            var changeInfoCollection = await ServiceBase.AddRangeAsync(backupData, new AddOperationOptions()
            {
                IgnoreLimits = true
            },cancellationToken).ConfigureAwait(true);
            return changeInfoCollection.GetChanges(ChangeType.Created)?.Any() == true;
        }

        protected override async Task<bool> Delete(CancellationToken cancellationToken)
        {
            // Succeeds only if at least one Removed change comes back.
            var changeInfoCollection = await ServiceBase.DeleteByIdsAsync<TModel>(_ids,cancelToken: cancellationToken).ConfigureAwait(true);
            return changeInfoCollection.GetChanges(ChangeType.Removed)?.Any() == true;
        }

        private List<TModel> GetBackupData()
        {
            // The backup file sits in BackupFolderPath under the shared undo/redo temp file name
            // and is read back as a list of TModel.
            return JsonTextParser.DeserializeFromFile<List<TModel>>(Path.Combine(BackupFolderPath,UndoRedoConstants.UndoRedoDataTempFileName));
        }

        private string GetDefaultDescription()
        {

            // Cut and delete share this description and differ only in the localized label key.
            var actionLabel = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", UndoActionType == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_REMOVE_LABEL");

            if (_ids.Count == 1)
            {
                // For a cut of one item this reads as the cut label, the singular module name,
                // then the deleted object's name.
                return string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", actionLabel, LanguageUndoRedoHelper.GetModuleDescriptionSingular<TModel>(), _deletedObjectName);
            }


            // For three removed items this reads as the remove label, "3", then the plural module
            // name; the object name is left out.
            return string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", actionLabel, (_ids.Count),LanguageUndoRedoHelper.GetModuleDescriptionPlural<TModel>());
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // The objects are restored first, so the target can point at its original language
            // again.
            bool result = await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
            if (_updateTargetLanguage)
            {
                // The flag is set only by a redo that deleted the target's language.
                await UpdateTargetLanguageId(_targetLanguageId,cancellationToken).ConfigureAwait(true);
            }
            return result;
        }
        private async Task UpdateTargetLanguageId(long? languageId,CancellationToken cancellationToken)
        {
            var patch = _serviceClientFactory.GetInstance<IPatchFactory>(StoreInfo).CreatePatch<Target>(_target.UniqueId);
            patch.Replace("Preferences.LanguageID", languageId);
            await _serviceClientFactory.GetInstance<ITargetService>(StoreInfo).ApplyPatchAsync(patch, cancellationToken).ConfigureAwait(true);
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {

            List<long> deletedIds = new List<long>(_ids.Count - 1);
   
            // With no language on the target there is nothing to repoint, so the lookup is skipped
            // and the plain redo runs.
            if (_targetLanguageId != null)
            {
                // The Guid ids are mapped to the languages' long Ids so they can be excluded in
                // the filter below.
                await foreach (var language in   ServiceBase.GetByIdsAsync<Domain.Core.LanguageManagement.LanguageTable>(_ids,cancelToken:cancellationToken).ConfigureAwait(true))
                {
                    deletedIds.Add(language.Id);
                    if(language.Id == _targetLanguageId) { _updateTargetLanguage = true;}
                }
            }
                
            
            if (_updateTargetLanguage == false)
            {
                var redoResultWithOutTargetLanguage = await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
                return redoResultWithOutTargetLanguage;
            }
                
           
            // For example, if the deleted languages have Ids 4, 7 and 9 and the target uses 7,
            // this query returns the languages left after 4, 7 and 9 are excluded.
            var languages = await ServiceBase.GetByFilterAsync<Domain.Core.LanguageManagement.LanguageTable>(x =>!deletedIds.Contains(x.Id),cancelToken: cancellationToken).ToListAsync(cancellationToken: cancellationToken).ConfigureAwait(true);


            // The first remaining language becomes the target's language. If none remain, the
            // target's language is set to null.
            long? newLanguage = languages.Count > 0 ? languages.First().Id : null;


            // The target is patched before the base redo runs, so it is repointed before its
            // language is removed.
            var patch = _serviceClientFactory.GetInstance<IPatchFactory>(StoreInfo).CreatePatch<Target>(_target.UniqueId);
            patch.Replace("Preferences.LanguageID", newLanguage);
            await _serviceClientFactory.GetInstance<ITargetService>(StoreInfo).ApplyPatchAsync(patch, cancellationToken).ConfigureAwait(true);
            
            var redoResult = await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
            return redoResult;
        }
        
    }
    
}
