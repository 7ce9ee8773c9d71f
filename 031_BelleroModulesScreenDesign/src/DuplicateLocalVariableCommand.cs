/*
 * Duplicates local variables on one screen as an undoable command, together with the Variable
 * objects created alongside them. Both sets are wrapped as backups in one MultiBackupData. Redo
 * adds all of them inside the local-variable application-limit handler, and undo deletes them. In
 * either direction, only the changes returned for the local-variable backup drive object
 * selection. The description reports how many local variables were duplicated, and navigation
 * arguments come from the local-variable helper for this screen.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign
{
    internal class DuplicateLocalVariableCommand : UndoCommand
    {
        private readonly StoreInfo _store;
        private readonly Guid _screenId;
        private readonly MultiBackupData _multiBackupData;
        /// <summary>
        /// Captured at construction so the description keeps the count given then; with 3 local
        /// variables it reads as the duplicate text, then 3, then the local-variables text.
        /// </summary>
        private readonly int _variableCount;
        /// <summary>
        /// Stays null when no local variables are given. It is also the key used to look up the
        /// local-variable changes in the results of add and delete.
        /// </summary>
        private readonly BaseBackupData<LocalVariable, ILocalVariableService> _localVariableBackUp;

        public DuplicateLocalVariableCommand(StoreInfo store, Guid screenId, IList<LocalVariable> localVariables, IList<Variable> variables)
        {
            _store = store;
            _screenId = screenId;
            _multiBackupData = new MultiBackupData();

            (IVariableService variableService, ILocalVariableService localVariableService) = GetServices();
            _variableCount = localVariables.Count;
            // With an empty list no local-variable backup exists, _localVariableBackUp stays null,
            // and undo and redo skip selection.
            if (localVariables.Count > 0)
            {

                _localVariableBackUp = new BaseBackupData<LocalVariable, ILocalVariableService>(localVariableService, localVariables, ObjectType.LocalVariable);
                _multiBackupData.AddBackup(_localVariableBackUp);
            }

            // variables must not be null; an empty list adds no backup entry.
            if (variables.Count > 0)
            {
                _multiBackupData.AddBackup(new BaseBackupData<Variable, IVariableService>(variableService, variables, ObjectType.Variable));
            }
        }

        public override string CommandDescription => GetDescription();

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // DeleteRangeAsync returns changes keyed by backup; only the entry for the
            // local-variable backup is used, to select the removed objects.
            var changeData = await _multiBackupData.DeleteRangeAsync(cancellationToken).ConfigureAwait(true);
            if (_localVariableBackUp != null && changeData.TryGetValue(_localVariableBackUp, out var changes))
            {
                await PerformObjectSelectionAsync(ChangeType.Removed, changes, cancellationToken).ConfigureAwait(true);
            }
            // Returns true whether or not selection ran.
            return true;
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return LocalVariableHelper.HandleApplicationLimitAsync(async () =>
            {
                // Every redo re-adds the whole multi-backup, and the added local variables are
                // then selected.
                var changeData = await _multiBackupData.AddRangeAsync(cancellationToken).ConfigureAwait(true);
                if (_localVariableBackUp != null && changeData.TryGetValue(_localVariableBackUp, out var changes))
                {
                    await PerformObjectSelectionAsync(ChangeType.Added, changes, cancellationToken).ConfigureAwait(true);
                }

                return true;
            });
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetLocalVariableNavigationArgs(_screenId);
        }

        protected override ObjectType ObjectType => ObjectType.LocalVariable;

        private string GetDescription()
        {
            var textDuplicate = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_DUPLICATE");
            var textLocalVariables = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_LOCAL_VARIABLES");

            // Example: 3 local variables give the localized duplicate text, then "3", then the
            // localized local-variables text, joined with single spaces.
            return $"{textDuplicate} {_variableCount} {textLocalVariables}";
        }

        private (IVariableService, ILocalVariableService) GetServices()
        {
            var serviceClientFactory = UIServiceProvider.Instance.Resolve<IServiceClientFactory>();

            // The local variable service needs the screen id as well as the store, while the
            // variable service needs only the store.
            var localVariableService = serviceClientFactory.GetInstance<ILocalVariableService>(_store, _screenId);
            return (serviceClientFactory.GetInstance<IVariableService>(_store), localVariableService);
        }
    }
}
