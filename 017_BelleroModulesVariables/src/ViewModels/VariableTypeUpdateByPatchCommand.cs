/*
 * Undo/redo command that applies property patches to variable types and also snapshots the
 * variables that use the type. On the first redo it backs up every variable whose data type
 * matches the type, then converts the patch infos with the patch factory and applies them through
 * the service. Undo converts the same patch infos with an extra true argument, applies them, and
 * then writes the backed-up variables back if a backup exists. The backup provider is the state
 * shared by the two paths: redo creates it and undo only reads it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    internal class VariableTypeUpdateByPatchCommand : UndoCommand
    {
        private readonly string _viewKey;
        private readonly string _typeFullName;
        private readonly string _propertyName;
        private readonly IPatchFactory _patchFactory;
        private readonly IList<PatchInfo> _patchInfos;
        private readonly IList<Guid> _variableIds;
        private readonly IPropertyDefinitionStore _propertyDefinitionStore;
        /// <summary>
        /// Null until a redo finds at least one matching variable; once set it is reused by later
        /// redos and read by every undo.
        /// </summary>
        private BackupProvider _variableBackupProvider;

        public VariableTypeUpdateByPatchCommand(
            string viewKey,
            string typeFullName,
            string propertyName,
            IServiceBase serviceBase,
            IPatchFactory patchFactory,
            IList<PatchInfo> patchInfos,
            IPropertyDefinitionStore propertyDefinitionStore)
            : base(serviceBase, UndoableAction.UpdateByPatch)
        {
            _viewKey = viewKey;
            _typeFullName = typeFullName;
            _propertyName = propertyName;
            _patchFactory = patchFactory;
            _patchInfos = patchInfos;
            _propertyDefinitionStore = propertyDefinitionStore;
            // Captured once from the patch infos in patch order and reported as ChangedIds; these
            // are the patched type ids, not the backed-up variable ids.
            _variableIds = patchInfos.Select(x => x.ObjectInfo.UniqueId).ToList();
        }

        protected IVariableService VariableService => (IVariableService)ServiceBase;

        protected override ICollection<Guid> ChangedIds => _variableIds;

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return VariableUiHelper.GetUdtNavigationArgs(_viewKey, _patchInfos.Select(x => x.ObjectInfo.UniqueId).ToHashSet(),
                _patchInfos.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName);
        }

        protected override ObjectType ObjectType => ObjectType.VariableType;

        public override string CommandDescription
        {
            get
            {
                // Zero or several patch infos use the multi format filled with the count, e.g.
                // three patches give 3 and the localized property name; exactly one uses the type
                // full name.
                if (_patchInfos.Count != 1)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        LocalizationTextProvider.Default.GetLocalizedText(
                            "Bellero.Main.Localization",
                            "Variable_UNDO_REDO_MULTI_MSGFORMAT"),
                        _patchInfos.Count, GetLocalizedPropertyName());
                }
                else
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        LocalizationTextProvider.Default.GetLocalizedText(
                            "Bellero.Main.Localization",
                            "UNDO_REDO_MSGFORMAT"), _typeFullName, GetLocalizedPropertyName());
                }
            }
        }

        private string GetLocalizedPropertyName()
        {
            var propertyDefinition = _propertyDefinitionStore.GetPropertyDefinition(
                ObjectType.VariableType,
                null,
                _propertyName,
                StoreInfo);

            // Falls back to the raw property name when there is no definition or localization key,
            // and again when the localized lookup returns null.
            if (propertyDefinition == null || string.IsNullOrEmpty(propertyDefinition.LocalizationKey))
            {
                return _propertyName;
            }

            return VariableUiHelper.GetLocalizedText(propertyDefinition.LocalizationKey, "Bellero.PropertyInspector.Localization") ?? _propertyName;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Type patches are applied first, and then the variable snapshot overwrites the
            // variables, so they end with the state recorded before the first redo.
            var patches = PatchInfo.ConvertToPatches<VariableType>(_patchInfos, _patchFactory, true);
            var changes = await ServiceBase.ApplyPatchesAsync(patches, cancellationToken).ConfigureAwait(true);
            if (_variableBackupProvider != null)
            {
                var undoRecords = await _variableBackupProvider.DeserializePropertyObjectsAsync<Variable>(cancellationToken)
                    .ToListAsync(cancellationToken).ConfigureAwait(true);
                await ServiceBase.UpdateRangeAsync(undoRecords, null, cancellationToken).ConfigureAwait(true);
            }
            await PerformObjectSelectionAsync(ChangeType.Update, changes, cancellationToken).ConfigureAwait(true);
            // Only the patch changes decide the result; the variable restore does not count.
            return changes.Any();
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return VariableUiHelper.HandleApplicationLimitAsync(
                async () => await RedoAsyncImpl(cancellationToken).ConfigureAwait(true));
        }

        private async Task<bool> RedoAsyncImpl(CancellationToken cancellationToken = default)
        {
            // The backup is taken only once; later redos reapply the patches without refreshing
            // it.
            if (_variableBackupProvider == null)
            {
                // The data type is the text before the first dot, e.g. a full name Motor.Speed
                // gives Motor; a name without a dot is used whole.
                var dataType = _typeFullName.Split('.').First();
                // Each matching variable gives its RootParentId, or its own UniqueId when it has
                // none, and the set keeps shared roots only once.
                var variableGuids = await VariableService.GetByFilterAsync((Variable x) => x.DataType == dataType,
                    (Variable x) => x.RootParentId ?? x.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);
                // With no matching variables no provider is created, so the next redo runs this
                // query again and undo skips the variable restore.
                if (variableGuids.Any())
                {
                    _variableBackupProvider = new BackupProvider(new VariableBackupData(VariableService, variableGuids.ToList(), false));
                    await _variableBackupProvider.CreateBackup().ConfigureAwait(true);
                }
            }

            // The backup was created before these patches are applied, so it holds the variables'
            // state before the change.
            var patches = PatchInfo.ConvertToPatches<VariableType>(_patchInfos, _patchFactory);
            var changes = await ServiceBase.ApplyPatchesAsync(patches, cancellationToken).ConfigureAwait(true);

            await PerformObjectSelectionAsync(ChangeType.Update, changes, cancellationToken).ConfigureAwait(true);
            return changes.Any();
        }
    }
}
