/*
 * Backs an editable, hierarchical grid of the local variables that belong to one screen or content
 * item. Setting ScreenUniqueId to a non-empty id is the required first step: it creates the
 * per-screen ILocalVariableService and the PageSource that every query, command and refresh here
 * depends on. Each add, delete, property edit, paste and duplicate is wrapped in an undo command
 * and handed to the current application context's undo stack through ExecuteUndoableCommand. Copy
 * and paste also carry the global variables, folders and local variables that the copied items are
 * bound to, and the user chooses in a dialog whether to paste those bindings. Object-modified
 * notifications for the same screen refresh the page, and selection changes recompute a shared
 * flag that enables delete, copy and duplicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Duplicate;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Events;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Serialization;
using Domain.Core.ValidationSystem;
using Domain.Core.VariableManagement;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// Grid view model for the local variables of a single screen, identified by ScreenUniqueId.
    /// Rows are LocalVariableItem wrappers. Array variables are parent rows whose elements appear
    /// as child rows.
    /// </summary>
    public class LocalVariableViewModel : HierarchicalDataGridViewModelBase<LocalVariable, ILocalVariableService>, IDuplicate, IScreenDesignComponentViewModel, IScreenAssociated, IDocumentViewModel, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// When IsArray is switched on, the Dimension of each patched variable is set to this
        /// value. When IsArray is switched off, Dimension is set to null.
        /// </summary>
        private const string DefaultDimension = "3";
        /// <summary>
        /// A navigation target whose ParentIds list has exactly this many entries is handled as an
        /// array element. Its last parent id is expanded before the row is selected.
        /// </summary>
        private const int NoOfParentLevelsForLocalVarArrayElements = 2;
        private readonly IDomainServiceProvider _domainServiceProvider;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IBindingSelectorDialogManager _bindingSelectorDialog;
        private readonly IEventManager _eventManager;
        private Guid _screenUniqueId;
        /// <summary>
        /// Static cache shared by every instance and filled on first read of
        /// SupportedVariableTypes.
        /// </summary>
        private static IList<EnumValueDefinition> _supportedVariableTypes;
        private EnumValueDefinition _selectedVariableType;
        private IDisposable _selectionToken;
        private static IList<string> _supportedTypeNames;
        private readonly IValidationDataProviderService _validationDataProvider;
        private readonly IUIServiceProvider _uiServiceProvider;
        /// <summary>
        /// Set by InvalidateToolBarButtons whenever the selection changes. CanDelete, CanCopy and,
        /// through CanCopy, CanDuplicate all return this flag.
        /// </summary>
        private bool _isAnyParentItemsSelected;
        private readonly IApplicationLimits _applicationLimits;
        /// <summary>
        /// Stays null until ScreenUniqueId receives a non-empty value, so service-based members
        /// need the screen id to be set first.
        /// </summary>
        private ILocalVariableService _service;
        private readonly IVariableService _variableService;

        /// <summary>
        /// Resolves shared services and builds the commands, but does not create the per-screen
        /// service. That happens later in InitializeService. The selection subscription made here
        /// is released in Dispose.
        /// </summary>
        public LocalVariableViewModel([NotNull] IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider) : base(uiServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider;
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _propertyObjectSerializer = _domainServiceProvider.GetService<IPropertyObjectSerializer>();
            _propertyObjectFactory = _domainServiceProvider.GetService<IPropertyObjectFactory>();
            _bindingSelectorDialog = uiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            _eventManager = uiServiceProvider.Resolve<IEventManager>();
            _validationDataProvider = _domainServiceProvider.GetService<IValidationDataProviderService>();

            // WORD is the initial type for new variables until OnAdd receives a different type.
            _selectedVariableType = SupportedVariableTypes.FirstOrDefault(t => t.Name == VariableTypes.WORD.ToString());
            _variableService = _serviceClientFactory.GetInstance<IVariableService>(StoreInfo);
            _applicationLimits = _domainServiceProvider.GetService<IApplicationLimits>();
            // The reference search is enabled only while a row is selected. The subscription below
            // re-evaluates this whenever the selection context changes.
            QuickReferenceSearchCommand = new DelegateCommand(ExecuteReferenceSearch, IsAnyItemSelected);
            ExpandAllCommand = new DelegateCommand(ExecuteExpandAll);
            CollapseAllCommand = new DelegateCommand(ExecuteCollapseAll);
            _selectionToken = _eventManager.Subscribe<SelectionContextChangedEventArgs>(SelectionContext_SelectionChanged);

            SupportMultiSelectUpdate = true;
        }

        public DelegateCommand QuickReferenceSearchCommand { get; }
        public DelegateCommand ExpandAllCommand { get; }
        public DelegateCommand CollapseAllCommand { get; }

        public Guid ScreenUniqueId
        {
            get => _screenUniqueId;
            set
            {
                // The service and page source are rebuilt only when the id actually changes and is
                // not Guid.Empty. Setting the same id twice does nothing. Setting Guid.Empty
                // stores the value but keeps the previous service and page source.
                if (SetProperty(ref _screenUniqueId, value) && value != Guid.Empty)
                {
                    InitializeService();
                }
            }
        }

        public void SetScreenUniqueId(Guid screenUniqueId)
        {
            ScreenUniqueId = screenUniqueId;
        }

        /// <summary>
        /// Gives the base the screen id as the only invisible parent. The array is rebuilt on each
        /// read from the current field value.
        /// </summary>
        protected override Guid[] InvisibleParentIds => new[] {_screenUniqueId};

        /// <summary>
        /// An edit to any of these properties makes the base refresh the page. Array structure and
        /// naming change how rows are shown.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh => new[] {nameof(Models.LocalVariableItem.Name), nameof(LocalVariable.DataType), nameof(Models.LocalVariableItem.IsArray), nameof(Models.LocalVariableItem.Dimension)};

        /// <summary>
        /// Only IsArray and Dimension change an array's child rows, so only these two affect row
        /// expansion.
        /// </summary>
        protected override string[] PropertyNamesAffectExpandRow => new[] {nameof(Models.LocalVariableItem.IsArray), nameof(Models.LocalVariableItem.Dimension)};

        public IParentContainerViewModel ParentContainerViewModel { get; set; }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is LocalVariable;
        }

        /// <summary>
        /// Navigates to a local variable by using the first LocalVariable entry in the event's
        /// target list. The actual selection is deferred to a page refresh callback, so the
        /// returned task is already complete before that selection happens.
        /// </summary>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            var objectInfoToNavigate = arg.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.LocalVariable);
            // This is assigned before the null check, so a navigation without a local variable
            // target still clears any earlier pending selection.
            PendingSelectionId = objectInfoToNavigate;
            if (objectInfoToNavigate == null)
            {
                return Task.CompletedTask;
            }

            if (objectInfoToNavigate.ParentIds != null && objectInfoToNavigate.ParentIds.Count == NoOfParentLevelsForLocalVarArrayElements)
            {
                // For ParentIds [A, B], B is marked for expansion, so the element row exists in
                // the page when the refresh callback selects it.
                PageSource.AddItemToExpand(objectInfoToNavigate.ParentIds.Last());
            }

            // Selection runs inside the refresh callback so that it finds the reloaded row. The
            // column index is derived from the property name, which lets the focus land on the
            // navigated property's cell.
            PageSource.RequestRefresh(() =>
            {
                var columnIndex = BaseGrid.GetColumnIndex(objectInfoToNavigate.PropertyFullName);
                SelectRowByUniqueId(objectInfoToNavigate.UniqueId, columnIndex, false, objectInfoToNavigate.PropertyFullName);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called from the ScreenUniqueId setter. Creates the service scoped to the store and
        /// screen, then replaces PageSource with a hierarchical source that wraps each loaded model
        /// through CreateItem.
        /// </summary>
        private void InitializeService()
        {
            _service = _serviceClientFactory.GetInstance<ILocalVariableService>(StoreInfo, _screenUniqueId);
            var appEnvService = UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            PageSource = new HierarchicalItemsSourceProvider<LocalVariable, ILocalVariableService>(StoreInfo, _serviceClientFactory, appEnvService, CreateItem, true, _screenUniqueId);
        }

        /// <summary>
        /// Skips the base activation handling when the screen design service returns no navigation
        /// object for this screen id.
        /// </summary>
        public override void OnUserActivatedNotification()
        {
            var designService = _serviceClientFactory.GetInstance<IScreenDesignService>();
            var selectedModel = designService.GetNavigationObject(_screenUniqueId);

            if (selectedModel == null)
            {
                return;
            }

            base.OnUserActivatedNotification();
        }

        /// <summary>
        /// The search text is the local-variable binding key followed by the selected variable's
        /// name. If no model is selected, the text is the key alone. ConfigureAwait(true) resumes
        /// on the captured context before the event is published.
        /// </summary>
        private async void ExecuteReferenceSearch(object arg)
        {
            var localVariable = await GetSelectedModel().ConfigureAwait(true);
            var (screenOrContentId, isContent) = GetScreenOrContentId();
            var eventArgs = new QuickReferenceSearchEventArgs
            {
                SearchText = BindingConstants.LocalVariableKey + localVariable?.Name,
                QuickReferenceSearchSourceType = QuickReferenceSearchSourceType.Variable,
                ScreenOrContentId = screenOrContentId,
                IsContent = isContent,
                ScreenUniqueId = ScreenUniqueId
            };

            _eventManager?.Publish(eventArgs);
        }

        /// <summary>
        /// Resolves the id to search under. For a screen with id 7 and a parent with id 3, the
        /// result is (3, false). For content with id 5, it is (5, true). Any other navigation
        /// object, or none, gives (-1, false).
        /// </summary>
        private (int screenOrContentId, bool IsContent) GetScreenOrContentId()
        {
            var navigationObject = ScreenDesignContext.Instance.ScreenDesignService.GetNavigationObject(ScreenUniqueId);
            switch (navigationObject)
            {
                case ScreenInfo screen:
                    if (screen.Parent != null)
                    {
                        return (screen.Parent.Id, false);
                    }

                    return (screen.Id, false);
                case ContentInfo content:
                    return (content.Id, true);
            }

            const int invalidScreenOrContentId = -1;
            return (invalidScreenOrContentId, false);
        }

        private void SelectionContext_SelectionChanged(SelectionContextChangedEventArgs arg)
        {
            QuickReferenceSearchCommand.InvalidateCanExecute();
        }

        /// <summary>
        /// Clears the base search text and replaces it with a Contains filter on Name, built from
        /// the trimmed filter text converted to a wildcard string. A null, empty or whitespace-only
        /// filter adds no name filter.
        /// </summary>
        protected override void InitFilters()
        {
            base.InitFilters();
            PageSource.SearchText = null;
            if (!string.IsNullOrWhiteSpace(Filter))
            {
                PageSource.AddAdditionalFilter(new PageFilterItem(nameof(LocalVariableItem.Name), new[] {Filter.Trim().ToWildCharFilterString()}, FilterConditionType.Contains));
            }
        }
        public sealed override string DisplayName { get; }

        /// <summary>
        /// Lazy static initialisation. The first read from any instance queries the enum store, and
        /// later reads reuse that list.
        /// </summary>
        public static IList<EnumValueDefinition> SupportedVariableTypes => _supportedVariableTypes ?? (_supportedVariableTypes = GetSupportedTypes());

        public static IList<string> SupportedTypeNames => _supportedTypeNames ?? (_supportedTypeNames = GetSupportedTypeNames());

        public EnumValueDefinition SelectedVariableType
        {
            get => _selectedVariableType;
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _selectedVariableType = value;
                OnPropertyChanged(nameof(SelectedVariableType));
            }
        }

        /// <summary>
        /// Reads the VariableTypes enum definition from the enum store and drops None and WSTRING.
        /// The remaining entries keep the store's order.
        /// </summary>
        private static IList<EnumValueDefinition> GetSupportedTypes()
        {
            return UIServiceProvider.Instance
                .GetDomainService<IEnumDefinitionStore>().GetEnumDefinition(nameof(VariableTypes))
                .ValueDefinitions
                .Where(enumDef => enumDef.Name != VariableTypes.None.ToString() && enumDef.Name != VariableTypes.WSTRING.ToString())
                .ToList();
        }

        private static IList<string> GetSupportedTypeNames()
        {
            return SupportedVariableTypes.Select(t => t.Name).ToList();
        }

        /// <summary>
        /// Refreshes only when the event is for this screen and includes LocalVariable, and only if
        /// the binding selector dialog is open or this view is not focused. A focused view with no
        /// open dialog is not refreshed here. A null argument compares as not equal to the screen
        /// id and is ignored.
        /// </summary>
        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs?.ScreenUniqueId == _screenUniqueId && objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.LocalVariable))
            {
                if (_bindingSelectorDialog.IsDialogOpen || !IsFocusedView)
                {
                    PageSource.RequestRefresh();
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Releases the selection-changed subscription. The field is nulled so that a second call
        /// does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _selectionToken?.Dispose();
            _selectionToken = null;
        }

        /// <summary>
        /// Uses the same screen and type test as OnObjectModifiedAsync, but without the focus or
        /// dialog condition, and it throws on a null argument.
        /// </summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(objectModifiedEventArgs));
            }

            return objectModifiedEventArgs.ScreenUniqueId == _screenUniqueId
                   && objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.LocalVariable);
        }

        /// <summary>
        /// Factory that the page source uses to wrap each loaded model as a grid row.
        /// </summary>
        private static LocalVariableItem CreateItem(LocalVariable model)
        {
            return new (model);
        }

        protected sealed override IServiceBase GetService() => _service;

        /// <summary>
        /// Passes the command to the current context's undo stack inside the helper's
        /// application-limit handling, with an optional progress message.
        /// </summary>
        private static async Task ExecuteUndoableCommand(UndoCommand command, bool showProgress = false, string progressMessage = null)
        {
            await Helpers.LocalVariableHelper.HandleApplicationLimitAsync(async () => await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true)).ConfigureAwait(true);
        }

        protected override bool CanAdd(object context)
        {
            return true;
        }

        /// <summary>
        /// A context of type EnumValueDefinition is the type the user picked. It is stored as
        /// SelectedVariableType and stays as the default for later adds. One new variable is then
        /// added through an undoable command that shows progress.
        /// </summary>
        protected override async void OnAdd(object context)
        {
            if (context is EnumValueDefinition variableType)
            {
                SelectedVariableType = variableType;
            }

            var item = CreateNewItemToAdd();
            await ExecuteUndoableCommand(new AddWithBackupCommand(_service, new[] { item }, new LocalVariableBackupData(_service), _screenUniqueId, UndoableAction.Add), true, LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "VARIABLES_ADDING")).ConfigureAwait(true);
        }

        /// <summary>
        /// Builds an unnamed variable of the selected type with that type's default initial value.
        /// It throws if the factory does not return a LocalVariable.
        /// </summary>
        protected override LocalVariable CreateNewItemToAdd()
        {
            var localVariable = _propertyObjectFactory.CreatePropertyObject(ObjectType.LocalVariable) as LocalVariable;
            if (localVariable == null)
            {
                throw new InvalidOperationException("Unable to create Local variable");
            }

            localVariable.Name = string.Empty;
            localVariable.DataType = SelectedVariableType.Name;
            localVariable.InitialValue = VariableHelper.GetDefaultInitialValue(SelectedVariableType.Name);
            return localVariable;
        }

        /// <summary>
        /// The toolbar state is recomputed before the base processes the new selection.
        /// </summary>
        protected override async Task SelectedItemsChangedAsync(RangeCollection selectedItems)
        {
            await InvalidateToolBarButtons().ConfigureAwait(true);
            await base.SelectedItemsChangedAsync(selectedItems).ConfigureAwait(true);
        }

        /// <summary>
        /// An empty or null selection clears the flag without a service call. Otherwise, the flag
        /// is true when the service returns at least one id for the selected ranges. Global
        /// commands are then re-evaluated so that the toolbar buttons follow the flag.
        /// </summary>
        private async Task InvalidateToolBarButtons()
        {
            if (SelectedRanges == null || SelectedRanges.Count == 0)
            {
                _isAnyParentItemsSelected = false;
            }
            else
            {
                var selectedIds = await GetService().GetIdsByRangeAsync<LocalVariable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true).ConfigureAwait(true);
                _isAnyParentItemsSelected = selectedIds.Any();
            }
            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
        }

        /// <summary>
        /// Adapts the parameterless base check to the DelegateCommand can-execute signature.
        /// </summary>
        private bool IsAnyItemSelected(object arg) => base.IsAnyItemSelected();

        public override bool CanDelete()
        {
            return _isAnyParentItemsSelected;
        }

        /// <summary>
        /// Deletes the variables in the selected ranges. Nothing happens when no ids are returned.
        /// For exactly one id, its name is looked up for the undo description. If that lookup finds
        /// nothing, the delete is abandoned. For several ids, the name stays null.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var selectedIds = await _service.GetIdsByRangeAsync<LocalVariable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);
            string name = null;
            if (!selectedIds.Any())
            {
                return;
            }

            if (selectedIds.Count == 1)
            {
                var id = selectedIds[0];
                var namePair = await _service.GetNamesAndIdsAsync<LocalVariable>(x => x.UniqueId == id, cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                if (namePair == null)
                {
                    return;
                }

                name = namePair.Name;
            }

            var description = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DELETING_VARIABLES");
            const bool showProgress = true;
            await ExecuteUndoableCommand(new DeleteCommand(_service, new LocalVariableBackupData(_service, selectedIds), _screenUniqueId, name, undoableAction), showProgress, description).ConfigureAwait(true);
        }

        /// <summary>
        /// IsArray and Dimension changes alter array children, so they use backup-based commands
        /// that restore whole objects on undo. All other properties use the lighter per-property
        /// patch command.
        /// </summary>
        private UndoCommand GetPatchCommand(ApplyPatchParams setValueParams)
        {
            switch (setValueParams.PropertyFullName)
            {
                case nameof(LocalVariableItem.IsArray):
                    return CreateArrayValueUpdateCommand(setValueParams);
                case nameof(LocalVariableItem.Dimension):
                    return CreateUpdateByBackupCommand(setValueParams);
            }

            return CreateUpdateByPatchCommand(setValueParams);
        }

        /// <summary>
        /// Adds a Dimension replacement to each IsArray patch. If a variable's new IsArray value is
        /// true, Dimension becomes "3". If it is false, Dimension becomes null.
        /// </summary>
        public UndoCommand CreateArrayValueUpdateCommand(ApplyPatchParams setValueParams)
        {
            var updateByBackupCommand = CreateUpdateByBackupCommand(setValueParams);
            foreach (var patch in updateByBackupCommand.Patches)
            {
                var dimension = (bool)setValueParams?.GetValue(patch.ObjectId) ? DefaultDimension : null;
                patch.Replace(nameof(LocalVariableItem.Dimension), dimension);
            }

            return updateByBackupCommand;
        }

        /// <summary>
        /// Builds one Replace patch per edited object, each carrying that object's own new value.
        /// The backup captures the same object ids so that undo can restore them.
        /// </summary>
        private UpdateByBackupCommand CreateUpdateByBackupCommand(ApplyPatchParams setValueParams)
        {
            var patches = setValueParams.Objects
                                      .Select(model => GetPatchFactory()
                                                       .CreatePatch<LocalVariable>(model.UniqueId)
                                                       .Replace(setValueParams.PropertyFullName, setValueParams.GetValue(model.UniqueId)))
                                      .ToList();

            var backupData = new LocalVariableBackupData(_service, setValueParams.Objects.Select(x => x.UniqueId).ToList());
            return new UpdateByBackupCommand(setValueParams, patches, _service, backupData, _propertyObjectSerializer, _screenUniqueId);
        }

        /// <summary>
        /// Pairs each edited object with the property changes that CreatePatch derives from the
        /// single edited property.
        /// </summary>
        public IList<PatchInfo> CreatePatchInfoList(ApplyPatchParams setValueParams)
        {
            return setValueParams.Objects
                                 .Select(model => new {model, patchProps = CreatePatch((LocalVariable) model, setValueParams.PropertyFullName, setValueParams.GetValue(model.UniqueId))})
                                 .Select(a => PatchInfo.Create(a.model, a.patchProps))
                                 .ToList();
        }

        /// <summary>
        /// Labels the command with the first object's name, so the parameters must hold at least
        /// one object.
        /// </summary>
        private UpdateByPatchCommand CreateUpdateByPatchCommand(ApplyPatchParams setValueParams)
        {
            return new UpdateByPatchCommand(setValueParams.Objects[0].Name, setValueParams.PropertyFullName, _service, GetPatchFactory(), CreatePatchInfoList(setValueParams), _screenUniqueId);
        }

        /// <summary>
        /// DataType and InputRange edits expand into several dependent property changes. Any other
        /// path becomes a single change to that property.
        /// </summary>
        private static IList<PatchPropertyInfo> CreatePatch(LocalVariable model, string path, object newValue)
        {
            switch (path)
            {
                case nameof(LocalVariable.DataType):
                    return CreateDataTypePatch(model, newValue);
                case nameof(LocalVariableItem.InputRange):
                    return CreateInputRangePatch(model, newValue);
            }

            return new List<PatchPropertyInfo>{ PatchPropertyInfo.Create(model, path, newValue) };
        }

        /// <summary>
        /// Changing the type resets InitialValue to the new type's default, turns InputRange off,
        /// and sets Min and Max to the type's limits. Size becomes 32 when the new type is STRING
        /// and 0 for every other type.
        /// </summary>
        private static IList<PatchPropertyInfo> CreateDataTypePatch(LocalVariable model, object newDataTypeValue)
        {
            PrimitiveValueConverter.TryConvert(newDataTypeValue, out VariableTypes dataTypeValue);
            return new List<PatchPropertyInfo>{ PatchPropertyInfo.Create(model, nameof(LocalVariable.DataType), newDataTypeValue),
                                                PatchPropertyInfo.Create(model, nameof(LocalVariableItem.InitialValue), VariableHelper.GetDefaultInitialValue(newDataTypeValue.ToString())),
                                                PatchPropertyInfo.Create(model, nameof(LocalVariableItem.InputRange), false),
                                                PatchPropertyInfo.Create(model, nameof(LocalVariableItem.Min), VariableHelper.GetMinValue(dataTypeValue)),
                                                PatchPropertyInfo.Create(model, nameof(LocalVariableItem.Max), VariableHelper.GetMaxValue(dataTypeValue)),
                                                newDataTypeValue.ToString() == VariableTypes.STRING.ToString() ? PatchPropertyInfo.Create(model, nameof(LocalVariableItem.Size), 32): PatchPropertyInfo.Create(model, nameof(LocalVariableItem.Size), 0)};
        }

        /// <summary>
        /// Turning InputRange on sets Min and Max to the limits of the variable's current DataType.
        /// Turning it off, or having a DataType that does not parse as VariableTypes, sets both Min
        /// and Max to null.
        /// </summary>
        private static IList<PatchPropertyInfo> CreateInputRangePatch(LocalVariable model, object inputRangeVal)
        {
            var result = new List<PatchPropertyInfo>{ PatchPropertyInfo.Create(model, nameof(LocalVariableItem.InputRange), inputRangeVal)};
            object min = null;
            object max = null;

            if ((bool)inputRangeVal && Enum.TryParse(model.DataType, out VariableTypes type))
            {
                min = VariableHelper.GetMinValue(type);
                max = VariableHelper.GetMaxValue(type);
            }

            result.Add(PatchPropertyInfo.Create(model, nameof(LocalVariableItem.Min), min));
            result.Add(PatchPropertyInfo.Create(model, nameof(LocalVariableItem.Max), max));

            return result;
        }

        /// <summary>
        /// Resolved from the domain provider on every call rather than cached.
        /// </summary>
        private IPatchFactory GetPatchFactory()
        {
            return _domainServiceProvider.GetService<IPatchFactory>();
        }

        public override bool CanCopy() => _isAnyParentItemsSelected;

        /// <summary>
        /// Backs up the selected variables and gathers every defined binding on them.
        /// Local-variable bindings and global-variable bindings are kept in separate lists. The
        /// helper turns these into extra backup data for the bound objects, and everything is
        /// returned together as one ManifoldBackupData. Variables without bound properties add
        /// nothing to either list.
        /// </summary>
        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var selectedIds = await _service.GetIdsByRangeAsync<LocalVariable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);
            var bkpData = new LocalVariableBackupData(_service, selectedIds);
            var localBindings = new List<BindingValue>();
            var globalBindings = new List<BindingValue>();

            await _service.GetByIdsAsync<LocalVariable>(selectedIds, cancellationToken: cancellationToken).ForEachAsync(x =>
            {
                var bindingProperties = x.EnumerateAllBoundProperties().Select(y => y.Item2).ToList();
                if (!bindingProperties.Any())
                {
                    return;
                }

                localBindings.AddRange(bindingProperties.Where(y => y.BindingType == BindingType.LocalVariable && !y.IsUndefined));
                globalBindings.AddRange(bindingProperties.Where(y => y.BindingType == BindingType.Variable && !y.IsUndefined));
            }, cancellationToken: cancellationToken).ConfigureAwait(true);

            var backupDataList = await CopyPasteWithBindingHelper.CreateManifoldBackupData(bkpData, localBindings, globalBindings, _variableService, _service, cancellationToken).ConfigureAwait(true);
            return new ManifoldBackupData(bkpData, backupDataList);
        }

        /// <summary>
        /// Local-variable clipboard data can always be pasted. Global-variable data can be pasted
        /// only when its metadata marks it as containing primitive variables. Null data and any
        /// other object type return false.
        /// </summary>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            if (clipboardInfo?.ClipboardData != null)
            {
                if (clipboardInfo.ClipboardData.ObjectType == ObjectType.LocalVariable)
                {
                    return true;
                }

                if (clipboardInfo.ClipboardData.ObjectType == ObjectType.Variable)
                {
                    return HasPrimitiveVariable(clipboardInfo.ClipboardData?.Metadata);
                }
            }

            return false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// Reads the main clipboard file as local variables, then reads each extra clipboard file
        /// by type. A type with no file keeps its empty default info. Folder mappings are merged
        /// into the variables to create. If anything bound needs creating, the user chooses whether
        /// to paste with bindings.
        /// </summary>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            if (clipboardInfo == null)
            {
                throw new ArgumentNullException(nameof(clipboardInfo));
            }

            var localVariablesInfo = new LocalVariableCopyPasteInfo();
            var variableCopyPasteInfo = new VariableCopyPasteInfo();
            var folderCopyPasteInfo = new FolderCopyPasteInfo();
            var localVariables = await DeserializeLocalVariableToPaste(clipboardInfo.ClipboardFilePath, cancellationToken).ConfigureAwait(true);
            foreach (var filePath in clipboardInfo.ManifoldClipboardFilePaths)
            {
                switch (filePath.Key)
                {
                    case ObjectType.LocalVariable:
                        localVariablesInfo = await CopyPasteWithBindingHelper.GetLocalVariableToCreate(filePath.Value, _propertyObjectSerializer, _service, cancellationToken).ConfigureAwait(true);
                        break;
                    case ObjectType.Variable:
                        variableCopyPasteInfo = await CopyPasteWithBindingHelper.GetVariableToCreate(filePath.Value, _propertyObjectSerializer, _variableService, cancellationToken).ConfigureAwait(true);
                        break;
                    case ObjectType.VariableFolder:
                        folderCopyPasteInfo = await CopyPasteWithBindingHelper.GetVariableFolderToCreate(filePath.Value, _propertyObjectSerializer, _variableService, cancellationToken).ConfigureAwait(true);
                        break;
                }
            }

            var folderPostMappingInfo = CopyPasteWithBindingHelper.UpdateFolderAndVariableToCreate(variableCopyPasteInfo.VariablesWithFolder, folderCopyPasteInfo.NewFoldersToCreate, folderCopyPasteInfo.ExistingFolderMapping);
            variableCopyPasteInfo.Variables.AddRange(folderPostMappingInfo.FolderVariables);
            // Collects every name that the bindings dialog shows: local variable names, folder
            // variable names and global variable names.
            var names = localVariablesInfo.Names.Union(folderPostMappingInfo.VariablesNamesToAdd) ?? new List<string>();
            names = names.Union(variableCopyPasteInfo.Names);
            var bindingDialog = false;
            if (localVariablesInfo.LocalVariables.Any() || variableCopyPasteInfo.Variables.Any() || folderCopyPasteInfo.NewFoldersToCreate.Any())
            {
                // Any dialog result other than true, including null, ends the paste without
                // pasting anything, not even the plain local variables.
                var context = new CopyPasteBindingsDialogManager().ShowDialog(names) as CopyPasteBindingsDailogContext;
                if (context?.DialogResult != true)
                {
                    return;
                }

                if (context.PasteWithBindings)
                {
                    // Union keeps the first occurrence of items that the comparer treats as equal.
                    // Variables read from the main clipboard file therefore win over same-named
                    // ones from the extra file.
                    List<LocalVariable> pastedLocalVariables = localVariables.Union(localVariablesInfo.LocalVariables, new LocalVariableNameComparer()).ToList();
                    CopyPasteWithBindingHelper.UpdateBindings(folderCopyPasteInfo.RenamedFolderNames, pastedLocalVariables);
                    CopyPasteWithBindingHelper.UpdateBindings(folderCopyPasteInfo.RenamedFolderNames, variableCopyPasteInfo.Variables);
                    await ExecuteUndoableCommand(new BindingCopyPasteCommand(_service, StoreInfo, _screenUniqueId, pastedLocalVariables,
                                                                             new LocalVariableBackupData(_service, pastedLocalVariables.Select(s => s.UniqueId).ToList()), variableCopyPasteInfo.Variables,folderCopyPasteInfo.NewFoldersToCreate)).ConfigureAwait(true);
                    bindingDialog = true;
                }
            }

            // Reached when nothing bound needs creating or when the user declined bindings. Only
            // the variables from the main clipboard file are added.
            if (!bindingDialog)
            {
                await ExecuteUndoableCommand(new AddWithBackupCommand(_service, localVariables, new LocalVariableBackupData(_service), _screenUniqueId, UndoableAction.Paste)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Deserializes the clipboard file as LocalVariable objects, converting the stored type
        /// when needed. It keeps only primitive data types other than WSTRING. Other variables are
        /// silently dropped, and an empty list is returned if none remain.
        /// </summary>
        private async Task<IList<LocalVariable>> DeserializeLocalVariableToPaste(string pathValue, CancellationToken cancellationToken)
        {
            IList<LocalVariable> localVariables = new List<LocalVariable>();
            await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<LocalVariable>(pathValue, new PropertyObjectDeserializationOptions
                                           {
                                               ChangeType = true,
                                               TypeName = ObjectType.LocalVariable.ToString(),
                                               UseSameOptionsForChildren = true
                                           })
                                           .ForEachAsync(lv =>
                                           {
                                               if (VariableType.IsPrimitiveType(lv.DataType) && lv.DataType != VariableTypes.WSTRING.ToString())
                                               {
                                                   localVariables.Add(lv);
                                               }
                                           }, cancellationToken: cancellationToken).ConfigureAwait(true);

            return localVariables;
        }

        /// <summary>
        /// Clears the ids and order of both lists, including nested children, before the duplicate
        /// command runs.
        /// </summary>
        private async Task DuplicateAsync(IList<LocalVariable> localVariables, IList<Variable> variables)
        {
            PrepareForPaste(localVariables);
            PrepareForPaste(variables);
            var duplicateCommand = new DuplicateLocalVariableCommand(StoreInfo, _screenUniqueId, localVariables, variables);
            await ExecuteUndoableCommand(duplicateCommand).ConfigureAwait(true);
        }

        /// <summary>
        /// Checks the duplicate size limit and existing validation entries before the duplicate
        /// dialog opens. The count covers selected top-level non-array variables plus every element
        /// of a selected array. For example, one plain variable and an array of 3 elements count as
        /// 4. The array parent itself is not counted.
        /// </summary>
        private async Task<bool> CanContinueDuplicateAsync(CancellationToken cancellationToken)
        {
            var isValid = true;
            var selectedIds = await _service.GetIdsByRangeAsync<LocalVariable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), false, CancellationToken.None).ConfigureAwait(true);
            var allLocalVariablesToBeCopied = await _service.GetByFilterAsync<LocalVariable, Guid>(v => v.ParentId == null && !v.IsArray && selectedIds.Contains(v.UniqueId), v => v.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);
            var arrayElementIds = await _service.GetByFilterAsync<LocalVariable, Guid>(v => v.ParentId != null && selectedIds.Contains(v.ParentId.Value), v => v.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);
            allLocalVariablesToBeCopied.AddRange(arrayElementIds);

            const int maxVariablesToDuplicate = 10000;
            // The comparison is strictly greater, so exactly 10000 variables are still allowed.
            if (allLocalVariablesToBeCopied.Count > maxVariablesToDuplicate)
            {
                var caption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_ERROR");
                var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_MAX_LIMIT_VARIABLE");

                var messageDialogInfo = new MessageDialogInfo
                {
                    Caption = message,
                    Title = caption,
                    Image = MessageDialogImage.Warning,
                    DialogButtons = MessageDialogButtonGroup.Ok,
                    DefaultButton = MessageDialogResult.Ok
                };

                ApplicationService.MessageDialogService.ShowMessageDialog(messageDialogInfo);
                isValid = false;
            }
            else
            {
                // For the validation check, the set includes all selected top-level variables,
                // arrays included, together with the array elements.
                var allVariableIds = await _service.GetByFilterAsync<LocalVariable, Guid>(v => v.ParentId == null && selectedIds.Contains(v.UniqueId), v => v.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);
                allVariableIds.AddRange(arrayElementIds);
                var countQuery = _validationDataProvider.GetCountAsync(v => allVariableIds.Contains(v.ObjectUniqueId.Value), StoreInfo, cancellationToken);
                // If any validation entry refers to these variables, the user must answer Yes to
                // continue. No stops the duplicate.
                if (await countQuery.ConfigureAwait(true) > 0)
                {
                    const string title = "TXT_DUPLICATE_EXISTING_ERROR_TITLE";
                    const string caption = "TXT_DUPLICATE_EXISTING_ERROR_CAPTION";
                    var titleValue = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", title);
                    var captionValue = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", caption);
                    var messageDialogInfo = new MessageDialogInfo
                    {
                        Caption = captionValue,
                        Title = titleValue,
                        Image = MessageDialogImage.Warning,
                        DialogButtons = MessageDialogButtonGroup.YesNo,
                        DefaultButton = MessageDialogResult.Yes,
                    };

                    var result = ApplicationService.MessageDialogService.ShowMessageDialog(messageDialogInfo);
                    if (result != MessageDialogResult.Yes)
                    {
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Sets UniqueId to Guid.Empty and Order to 0 on each variable and, recursively, on its
        /// child Variables. The copies then carry no id or position from the originals.
        /// LocalVariable lists are accepted because LocalVariable is also a Variable.
        /// </summary>
        private static void PrepareForPaste(IEnumerable<Variable> localVariables)
        {
            foreach (var localVariable in localVariables)
            {
                localVariable.UniqueId = Guid.Empty;
                localVariable.Order = 0;
                if (localVariable.Children.Count > 0)
                {
                    PrepareForPaste(localVariable.Children.OfType<Variable>());
                }
            }
        }

        /// <summary>
        /// Duplicate is allowed exactly when copy is.
        /// </summary>
        public bool CanDuplicate()
        {
            return CanCopy();
        }

        /// <summary>
        /// After the pre-checks pass, the dialog builds its context from the current selection and
        /// calls back with the objects to add. Because LocalVariable is also a Variable, the global
        /// list excludes local variables explicitly. Duplication runs only if both lists pass the
        /// limit validation.
        /// </summary>
        public async Task Duplicate(CancellationToken cancellationToken = default)
        {
            var canContinue = await CanContinueDuplicateAsync(cancellationToken).ConfigureAwait(true);
            if (!canContinue)
            {
                return;
            }

            await new DuplicateDialogManager().ShowDuplicateDialog(DuplicateHelper.GetDialogOption(), DuplicateHelper.GetDuplicatePageViews(),
                () => DuplicateHelper.CreateContextAsync(_uiServiceProvider, StoreInfo, _screenUniqueId, PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), cancellationToken),
                async context =>
                {
                    var localVariables = context.ObjectsToAdd.OfType<LocalVariable>().ToArray();
                    var variables = context.ObjectsToAdd.OfType<Variable>().Where(v => !(v is LocalVariable)).ToArray();
                    if (DuplicateBaseHelper.ValidateLimits(_uiServiceProvider, context.Limits, localVariables, variables))
                    {
                        await DuplicateAsync(localVariables, variables).ConfigureAwait(true);
                    }
                }).ConfigureAwait(true);
        }

        /// <summary>
        /// The screen id is attached only when a selection list is given. Descriptions are always
        /// hidden. The name is editable only when the first selected object is a top-level local
        /// variable, so array elements cannot be renamed.
        /// </summary>
        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            var retVal = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);

            if (selectedObjects != null)
            {
                retVal.ScreenId = _screenUniqueId;
            }

            retVal.PropertyDisplayOptions.ShowDescriptionProperty = false;
            retVal.PropertyDisplayOptions.IsNamePropertyEditable = selectedObjects?.FirstOrDefault() is LocalVariable localVariable && !localVariable.ParentId.HasValue;

            return retVal;
        }

        /// <summary>
        /// Any parameter type other than ApplyPatchParams produces no command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            return patchParams is ApplyPatchParams p ? CreatePatchCommandCoreAsync(p) : Task.FromResult<UndoCommand>(null);
        }

        /// <summary>
        /// Only the first object is checked for type, value validity and existence. A null result
        /// means no command. For example, a variable deleted from the store while its property was
        /// being edited yields null.
        /// </summary>
        private async Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            var model = setValueParams.Objects[0];

            if (model is not LocalVariable localVariable)
            {
                return null;
            }

            var propertyFullName = setValueParams.PropertyFullName;
            var value = setValueParams.GetValue(localVariable.UniqueId);

            if (!ValidateSetValue(propertyFullName, value))
            {
                return null;
            }

            var isDeleted = !await _service.GetByFilterAsync<LocalVariable, Guid>(x => x.UniqueId == localVariable.UniqueId, x => x.UniqueId, cancellationToken: default).AnyAsync().ConfigureAwait(true);
            return isDeleted ? null : GetPatchCommand(setValueParams);
        }

        /// <summary>
        /// Only Dimension is validated, against the application's maximum number of array elements.
        /// Every other property passes.
        /// </summary>
        private bool ValidateSetValue(string propertyFullName, object value)
        {
            if (propertyFullName == nameof(LocalVariableItem.Dimension))
            {
                return VariableHelper.ValidateDimension(value.ToString(), _applicationLimits.MaxArrayElements, false);
            }

            return true;
        }

        /// <summary>
        /// Kept separate from the async core so that the null check throws at call time rather than
        /// inside the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        /// <summary>
        /// Groups the requested objects by type and loads only the LocalVariable group from the
        /// service. Entries of any other type are ignored.
        /// </summary>
        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();
            var objectGroups = objectInfo.GroupBy(o => o.Type);

            foreach (var objectGroup in objectGroups)
            {
                var ids = objectGroup.Select(g => g.UniqueId).ToList();

                if (objectGroup.Key == ObjectType.LocalVariable)
                {
                    await propertyObjects.AddRangeAsync(_service.GetByIdsAsync<LocalVariable>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                }
            }

            return propertyObjects;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<LocalVariablePropertyEditorProvider>();
        }

        private void ExecuteExpandAll(object arg)
        {
            // Fire-and-forget: the command returns at once and the expansion completes
            // asynchronously.
            _ = ExpandAllAsync();
        }

        /// <summary>
        /// Reads the HasPrimitiveVariable entry and parses it as a boolean. Missing metadata, a
        /// missing key or an unparsable value all mean false.
        /// </summary>
        private static bool HasPrimitiveVariable(Dictionary<string, string> clipboardMetadata)
        {
            if (clipboardMetadata == null)
            {
                return false;
            }

            if (clipboardMetadata.TryGetValue("HasPrimitiveVariable", out var value) &&
                value.TryParseToBoolean(out var hasPrimitives))
            {
                return hasPrimitives;
            }

            return false;
        }

        /// <summary>
        /// When an array element is selected, the id passed is its parent. When a top-level row is
        /// selected, its own id is passed. When no LocalVariableItem is selected, null is passed.
        /// </summary>
        private void ExecuteCollapseAll(object arg)
        {
            Guid? parentId = null;
            if (GetSelectedGridViewItem() is LocalVariableItem localVariableItem)
            {
                parentId = localVariableItem.ParentId ?? localVariableItem.UniqueId;
            }
            MarkAllItemsCollapsed(parentId);
        }

        /// <summary>
        /// The selected id is captured before the await, so the same row is reselected after every
        /// array has been marked expanded and the page has reloaded.
        /// </summary>
        private async Task ExpandAllAsync()
        {
            var selectedId = SelectedObjectId;
            var allArrayIds = await _service.GetAllArrayIdsAsync().ConfigureAwait(true);
            PageSource.MarkItemsExpanded(allArrayIds, () =>
            {
                if (selectedId != null)
                {
                    SelectRowByUniqueId(selectedId.Value);
                }
            });
        }
    }
}
