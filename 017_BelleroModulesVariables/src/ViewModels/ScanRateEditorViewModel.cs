/*
 * View model for an editable grid of scan rates. It reads pages through a scan-rate service client
 * picked by StoreInfo, and supports add, delete, copy, paste and per-property patch edits. Each
 * change is built as an undo command and pushed onto the current context's undo stack by
 * ExecuteUndoableCommand, which also turns failures into message dialogs. Grid selection is kept
 * as index ranges, which the service turns into ids. Delete is disabled, and the name is shown
 * read-only, for the item named "DefaultScanRate".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.VariableManagement;
using Bellero.Shared;
using Bellero.Core.ApplicationServices;
using ApplicationLimitExceededException = Domain.Core.Common.ApplicationLimitExceededException;
using Bellero.Core.Localization;
using System.Windows.Controls;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// Grid view model for ScanRate records, backed by IScanRateService, and also the variables
    /// module's view for scan-rate navigation.
    /// </summary>
    public class ScanRateEditorViewModel : DataGridViewModelBaseWithStateSave<ScanRate, IScanRateService>, IVariableComponent
    {
        #region Private Fields

        /// <summary>
        /// Domain services come from here when needed, such as the patch factory for each patch
        /// command.
        /// </summary>
        private readonly IDomainServiceProvider _domainServiceProvider;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IServiceClientFactory _serviceClientFactory;

        #endregion

        #region Ctor

        /// <summary>
        /// Both providers are required, and a null one throws ArgumentNullException; the factory,
        /// serializer and client factory are resolved once here.
        /// </summary>
        public ScanRateEditorViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider) : base(uiServiceProvider)
        {
            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException("uiServiceProvider");
            }

            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException("domainServiceProvider");
            _propertyObjectFactory = _domainServiceProvider.GetService<IPropertyObjectFactory>();
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _propertyObjectSerializer = _domainServiceProvider.GetService<IPropertyObjectSerializer>();
            // The page source built next takes the place of the base one and wraps each loaded
            // ScanRate in a ScanRateItem through CreateItem.
            var appEnvService = domainServiceProvider.GetService<IAppEnvService>();

            //Replace the PageSouce with a new one
            PageSource = new ItemsSourceProvider<ScanRate, IScanRateService>(StoreInfo, _serviceClientFactory, appEnvService, CreateItem);
            SupportMultiSelectUpdate = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Asks the factory on every access instead of keeping a field, so the client always comes
        /// from the current StoreInfo.
        /// </summary>
        private IScanRateService Service
        {
            get
            {
                return _serviceClientFactory.GetInstance<IScanRateService>(StoreInfo);
            }
        }

        public sealed override string DisplayName
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TAB_SCAN_RATE_TITLE");
            }
        }

        #endregion

        #region Public Methods

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is ScanRate;
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Null event args count as no impact and give false.
            return objectModifiedEventArgs?.ObjectTypes.Any(x => x == ObjectType.ScanRate) ?? false;
        }

        #endregion

        #region Delete
        public override bool CanDelete()
        {
            // Needs at least one selected range, and no loaded row in those ranges may be the
            // default scan rate.
            return IsAnyItemOrRangeSelected() && !IsAnyDefaultScanRateItemSelected();
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // The selected index ranges are resolved to ids against the current page request, so
            // they line up with the grid's current filtering.
            IList<Guid> ids = await Service.GetIdsByRangeAsync<ScanRate>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken: cancellationToken).ConfigureAwait(true);

            string name = null;
            // An empty selection result ends the delete without creating a command.
            if (!ids.Any())
            {
                return;
            }

            // Only a single-item delete passes a name to the command; for several ids the name
            // stays null. If the single id no longer resolves to a name, the delete is dropped.
            if (ids.Count == 1)
            {
                var id = ids[0];
                var names = await Service.GetNamesAndIdsAsync<ScanRate>(x => x.UniqueId == id, cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                if (names == null)
                {
                    return;
                }
                name = names.Name;
            }
            // The backup data is built from the same ids, so the command can restore the deleted
            // records on undo.
            await ExecuteUndoableCommand(new ScanRateDeleteCommand(Service, name, new ScanRateBackupData(Service, ids), undoableAction)).ConfigureAwait(true);
        }

        #endregion

        #region Copy
        public override bool CanCopy()
        {
            return IsAnyItemOrRangeSelected();
        }

        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {

            // Copy fetches nothing itself; it returns backup data over the selected ids and leaves
            // the reading of the records to that object.
            IList<Guid> ids = await Service.GetIdsByRangeAsync<ScanRate>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), cancellationToken: cancellationToken).ConfigureAwait(true);
            return new ScanRateBackupData(Service, ids);
        }
        #endregion

        #region Paste
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Null clipboard info or data gives false, so nothing of another object type can be
            // pasted here.
            return clipboardInfo?.ClipboardData != null && clipboardInfo.ClipboardData.ObjectType == ObjectType.ScanRate;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            //Do nothing and return true.
            return true;
        }

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            if (clipboardInfo?.ClipboardData == null)
            {
                return;
            }

            // Every ScanRate serialized in the clipboard file is read into memory before anything
            // is written.
            List<ScanRate> scanRates = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<ScanRate>(clipboardInfo.ClipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            // Id and order are cleared on each pasted copy so it keeps neither the source record's
            // identity nor its position.
            scanRates.ForEach(sr => { sr.UniqueId = Guid.Empty; sr.Order = 0; });

            // This backup data gets no ids; the same command type also serves OnAdd with
            // UndoableAction.Add.
            await ExecuteUndoableCommand(new ScanRatePasteCommand(Service, scanRates, new ScanRateBackupData(Service), UndoableAction.Paste)).ConfigureAwait(true);
        }
        #endregion

        #region Patch
        //BaseClass Member override
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams produces a command; any other parameter type gives a null
            // command.
            ApplyPatchParams setValueParams = patchParams as ApplyPatchParams;
            if (setValueParams != null)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }
            return Task.FromResult((UndoCommand)null);
        }

        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object is type-checked, and its name labels the command even when
            // several objects are patched; at least one object must be present.
            var scanRate = setValueParams.Objects[0] as ScanRate;
            if (scanRate == null)
            {
                return Task.FromResult((UndoCommand)null);
            }

            return Task.FromResult((UndoCommand)new ScanRateUpdateByPatchReplaceCommand(
                scanRate.Name,
                setValueParams.PropertyFullName,
                Service,
                GetPatchFactory(),
                CreatePatchInfoList(setValueParams)));
        }

        public IList<PatchInfo> CreatePatchInfoList(ApplyPatchParams setValueParams)
        {
            // One PatchInfo per object, each holding one property change, with the value looked up
            // by that object's UniqueId. Example: editing "Rate" on objects A and B gives two
            // PatchInfos, each with one PatchPropertyInfo for "Rate" holding A's or B's value.
            return setValueParams.Objects
                .Select(model => new
                {
                    model,
                    patchProps =
                        new List<PatchPropertyInfo>
                        {
                            PatchPropertyInfo.Create(model, setValueParams.PropertyFullName, setValueParams.GetValue(model.UniqueId))
                        }
                })
                .Select(a => PatchInfo.Create(a.model, a.patchProps))
                .ToList();
        }
        #endregion

        #region Base class overrides
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(
            [NotNull]IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                // Checked here, before the async body runs, so a null list throws at the call.
                throw new ArgumentNullException("objectInfo");
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var lst = new List<PropertyObject>();
            // Requests are grouped by object type; only the ScanRate group is fetched in one batch
            // by id, and other types add nothing to the result.
            var typeGroup = objectInfo.GroupBy(o => o.Type);
            foreach (var g in typeGroup)
            {
                var uniqueIds = g.Select(g1 => g1.UniqueId).ToList();
                if (g.Key == ObjectType.ScanRate)
                {
                    await lst.AddRangeAsync(Service.GetByIdsAsync<ScanRate>(uniqueIds, cancellationToken: cancellationToken)).ConfigureAwait(true);
                }
            }
            return lst;
        }

        protected override void InitFilters()
        {
            base.InitFilters();
            // Free search text is cleared so that only the explorer Filter, if any, limits the
            // grid.
            PageSource.SearchText = null;
            if (!string.IsNullOrWhiteSpace(Filter))
            {
                // The filter is trimmed before the wildcard conversion, so "  fast " is matched as
                // "fast" on the Name column.
                PageSource.AddAdditionalFilter(new PageFilterItem("Name", new[] { Filter.Trim().ToWildCharFilterString() }, FilterConditionType.Equals, true));
            }
        }

        protected sealed override IServiceBase GetService()
        {
            return Service;
        }

        protected override ScanRate CreateNewItemToAdd()
        {
            // A factory result that is not a ScanRate throws rather than adding a null row.
            ScanRate newItem = _propertyObjectFactory.CreatePropertyObject(ObjectType.ScanRate) as ScanRate;
            if (newItem == null)
            {
                throw new InvalidOperationException("Unable to create PropertyObject - ScanRate");
            }
            // New rows start with an empty name.
            newItem.Name = string.Empty;
            return newItem;
        }
        protected override bool CanAdd(object context)
        {
            return true;
        }

        /// <summary>
        /// Failures from the command are caught and shown in a dialog inside
        /// ExecuteUndoableCommand.
        /// </summary>
        protected override async void OnAdd(object context)
        {
            ScanRate newItem = CreateNewItemToAdd();
            await ExecuteUndoableCommand(new ScanRatePasteCommand(Service, new[] { newItem }, new ScanRateBackupData(Service), UndoableAction.Add)).ConfigureAwait(true);
        }

        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            var args = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);
            // Only the first selected object is checked; if it is the default scan rate, its name
            // cannot be edited in the property view.
            if (args.SelectedObjects.FirstOrDefault()?.Name == "DefaultScanRate")
            {
                args.PropertyDisplayOptions.IsNamePropertyEditable = false;
            }
            args.PropertyDisplayOptions.ShowDescriptionProperty = false;
            return args;
        }
        #endregion

        #region Private
        private static ScanRateItem CreateItem(ScanRate model)
        {
            return new ScanRateItem(model);
        }

        /// <summary>
        /// Runs the command by adding it to the current context's undo stack.
        /// </summary>
        private async Task ExecuteUndoableCommand(UndoCommand command)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException ex)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(ApplicationService.MessageDialogService, ex.Key, ex.MaxCount, "Bellero.Project.Localization");
            }
            catch (Exception ex)
            {
                ApplicationService.MessageDialogService.ShowMessageDialog(new MessageDialogInfo()
                {
                    Message = ex.Message,
                    DialogButtons = MessageDialogButtonGroup.Ok,
                    Image = MessageDialogImage.Error,
                    Title = "Unknown Error"
                });
            }
        }

        private IPatchFactory GetPatchFactory()
        {
            return _domainServiceProvider.GetService<IPatchFactory>();
        }
        private bool IsAnyItemOrRangeSelected()
        {
            return SelectedRanges != null && SelectedRanges.Count > 0;
        }

        private bool IsAnyDefaultScanRateItemSelected()
        {
            // Ranges are inclusive: a range from 3 to 5 checks rows 3, 4 and 5. Rows that
            // GetItemByIndex does not return as a ScanRateItem are skipped.
            foreach (var range in SelectedRanges)
            {
                for (var i = range.StartIndex; i <= range.EndIndex; i++)
                {
                    var item = GetItemByIndex(i) as ScanRateItem;
                    if (item != null && item.Name == "DefaultScanRate")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region IVariableComponent
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            // Only the first scan-rate target in the navigation args is used; with no args or no
            // such target it is null.
            var objectInfoToNavigate = arg?.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.ScanRate);

            // The pending selection is set before the refresh so the reload can pick it up.
            PendingSelectionId = objectInfoToNavigate;

            // Runs once the refresh completes; it selects a row and column only when both a target
            // and a property name are given.
            PageSource.RequestRefresh(() =>
            {
                if (objectInfoToNavigate == null)
                {
                    return;
                }
                var navPropName = objectInfoToNavigate.PropertyFullName;

                if (string.IsNullOrEmpty(navPropName))
                {
                    return;
                }

                // The column is found from the target's full property name, so navigation can land
                // on the exact cell.
                var navColumnIndex = BaseGrid.GetColumnIndex(navPropName);

                SelectRowByUniqueId(objectInfoToNavigate.UniqueId, navColumnIndex, propertyName: navPropName);
            });

            return Task.CompletedTask;
        }
        #endregion

    }
}
