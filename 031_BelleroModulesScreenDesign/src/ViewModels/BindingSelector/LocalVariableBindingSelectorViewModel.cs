/*
 * A selector view model that lists the local variables of one screen, lets the user search them,
 * preselect the bound variable, create new variables and turn the chosen row into a "$Local"
 * binding path. InitializeAsyncOverride first calls InitServiceInstance to pick _service, then
 * builds PageSource and restores the initial selection. Validation, search, adding and
 * preselection all go through the shared _service and PageSource, so they rely on that
 * initialization having run. In cross-reference mode, changing SelectedScreenOption or
 * ScreenOrContentId resolves a new screen id, swaps the service and page source, and clears the
 * current selection and binding text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.VariableManagement;

using BindingenHelpers = Domain.Core.PropertySystem.PropertyExtensions;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Modules.ScreenDesign.ViewModels.BindingSelector
{
    /// <summary>
    /// Holds the selector's state between the data grid, the new-variable form and the chosen
    /// binding source. Error reporting for the variable name goes through INotifyDataErrorInfo.
    /// </summary>
    public class LocalVariableBindingSelectorViewModel :
        BindingSourceSelectorViewModelBase,
        IDataGridViewModelBase,
        IMultipleScreenBindingSelector,
#pragma warning disable CA1001
        INotifyDataErrorInfo
#pragma warning restore CA1001
    {
        private const int DefaultScreenId = 1;
        /// <summary>
        /// The navigation object id that GetScreenOrContentLocalService looks up in cross-reference
        /// mode. It starts at DefaultScreenId until the setter changes it.
        /// </summary>
        private int _screenOrContentId = DefaultScreenId;


        private readonly IUIServiceProvider _uiServiceProvider;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private HierarchicalItemsSourceProvider<LocalVariable, ILocalVariableService> _pageSource;
        /// <summary>
        /// A local-variable service bound to one screen id. InitServiceInstance or
        /// UpdatePageSourceForCrossReference replaces it, and validation, adding and preselection
        /// all call the current instance.
        /// </summary>
        private ILocalVariableService _service;
        private SelectionInfo _dataGridSelectionInfo;
        private VariableTypes _variableType;
        private string _variableName;
        private bool _canCreateVariable;
        private bool _hasErrors;
        /// <summary>
        /// The last message returned by CanCreateVariableAsync. It is null while the name is empty
        /// or valid, and GetErrors reports it.
        /// </summary>
        private string _error;
        private string _selectedScreenOption;
        private bool _isCrossReferenceSelected;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public LocalVariableBindingSelectorViewModel([NotNull] IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
        {
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));

            var domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _propertyObjectFactory = domainServiceProvider.GetService<IPropertyObjectFactory>();

            // New variables default to BOOL, which is one of the types that CanCreateVariable
            // accepts.
            AddVariableCommand = new DelegateCommand(AddVariable);
            VariableType = VariableTypes.BOOL;
            SearchWatermark = GetWatermarkText();
        }

        public override bool IsSearchSupported => true;

        public override string SearchWatermark { get; }

        public bool CanAdd => true;

        public RangeCollection SelectedRanges { get; set; }

        public HierarchicalItemsSourceProvider<LocalVariable, ILocalVariableService> PageSource
        {
            get => _pageSource;
            private set => SetProperty(ref _pageSource, value);
        }

        public SelectionInfo DataGridSelectionInfo
        {
            get => _dataGridSelectionInfo;
            set => SetProperty(ref _dataGridSelectionInfo, value);
        }

        public IBaseGrid BaseGrid { get; set; }

        public DelegateCommand AddVariableCommand { get; }

        public string VariableName
        {
            get => _variableName;
            set
            {
                if (SetProperty(ref _variableName, value))
                {
                    // The validation task is not awaited here, so its outcome only shows through
                    // HasErrors, CanCreateVariable and ErrorsChanged once it completes.
                    ValidateVariableNameAsync(value);
                }
            }
        }

        public bool HasErrors
        {
            get => _hasErrors;
            private set => SetProperty(ref _hasErrors, value);
        }

        public bool CanCreateVariable
        {
            get => _canCreateVariable;
            private set => SetProperty(ref _canCreateVariable, value);
        }

        public VariableTypes VariableType
        {
            get => _variableType;
            set => SetProperty(ref _variableType, value);
        }

        private async Task<bool> ValidateVariableNameAsync(string variableName)
        {
            // CanCreateVariable is reset before the asynchronous check, so creation stays disabled
            // while the check is pending.
            CanCreateVariable = false;
            _error = null;
            // An empty name clears any error without calling the service and reports false.
            if (string.IsNullOrEmpty(variableName))
            {
                HasErrors = false;
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(VariableName)));

                return false;
            }

            // ConfigureAwait(true) resumes on the captured context, so the property changes below
            // are raised there.
            var error = await LocalVariableHelper.CanCreateVariableAsync(_service, variableName).ConfigureAwait(true);

            _error = error;
            HasErrors = _error != null;
            // Creation also needs a type other than None or Guid, the same exclusion as
            // SupportedVariableTypes. Only this method recomputes the flag, so changing
            // VariableType on its own does not update it.
            CanCreateVariable = !HasErrors && VariableType != VariableTypes.None && VariableType != VariableTypes.Guid;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(VariableName)));

            return !HasErrors;
        }

        IEnumerable INotifyDataErrorInfo.GetErrors(string propertyName)
        {
            // Returns a one-element array only for VariableName with a non-empty message. Every
            // other property, or a valid name, gives null.
            if (string.Equals(propertyName, nameof(VariableName)) && !string.IsNullOrEmpty(_error))
            {
                return new[] { _error };
            }

            return null;
        }

        /// <summary>
        /// The command handler for AddVariableCommand. It awaits a fresh validation of the current
        /// name rather than relying on the one the setter started, then creates the variable with
        /// the enum name of VariableType as its type string.
        /// </summary>
        private async void AddVariable(object arg)
        {
            var variableName = VariableName;
            if (string.IsNullOrEmpty(variableName))
            {
                return;
            }

            if (!await ValidateVariableNameAsync(variableName).ConfigureAwait(true))
            {
                return;
            }

            var type = VariableType.ToString();
            await LocalVariableHelper.HandleApplicationLimitAsync(async () =>
            {
                var varToAdd = LocalVariableHelper.CreateNewItemToAdd(_propertyObjectFactory, variableName, type);
                // The add command needs a concrete screen id, so the add fails with an exception
                // inside the wrapper when Options has none.
                if (Options?.ScreenId == null)
                {
                    throw new InvalidOperationException("ScreenId is not set");
                }

                // The new variable goes into an AddWithBackupCommand, which is pushed onto the
                // current context's undo stack instead of being written through the service
                // directly.
                var command = new AddWithBackupCommand(_service, new[] { varToAdd }, new LocalVariableBackupData(_service, null), Options.ScreenId.Value);
                await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);

                // Clearing the name runs the setter's validation with an empty value, which resets
                // the error and disables creation again.
                VariableName = null;
                ShowNoItemFoundMessage = false;

                // After the grid reloads, RefreshCallbacks finds the new variable by UniqueId and
                // selects its row.
                PageSource.RequestRefresh(() => { RefreshCallbacks(varToAdd); }, false);

                return true;
            }).ConfigureAwait(true);
        }

        private async Task RefreshCallbacks(LocalVariable varToAdd)
        {
            // A null index leaves the current grid selection unchanged.
            var index = await PageSource.GetIndexByIdAsync(varToAdd.UniqueId).ConfigureAwait(true);
            if (index != null)
            {
                DataGridSelectionInfo = new SelectionInfo(index.Value);
            }
        }

        public override void Search(string searchText)
        {
            if (PageSource == null)
            {
                return;
            }

            // The previous Name filter and SearchText are removed first, so repeated searches
            // replace the filter instead of stacking filters.
            SelectedRanges.Clear();
            PageSource.SearchText = null;
            PageSource.RemoveAdditionalFilter(nameof(LocalVariable.Name));

            // Whitespace-only text adds no filter. For example, searching "  " lists every
            // variable, and the message stays hidden.
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                PageSource.AddAdditionalFilter(
                    new PageFilterItem(
                        nameof(LocalVariable.Name),
                        new[] { searchText.Trim().ToWildCharFilterString() },
                        FilterConditionType.ContainsAnyAnd));
            }

            PageSource.RequestRefresh(
                async () =>
                {
                    // The "no item found" message is only shown for a non-blank search whose
                    // filtered count is below 1.
                    var showMessage = !string.IsNullOrWhiteSpace(searchText);
                    if (showMessage)
                    {
                        var count = await PageSource.GetCountAsync(PageSource.PageFilters).ConfigureAwait(true);
                        showMessage = count < 1;
                    }

                    ShowNoItemFoundMessage = showMessage;
                });
        }

        public override async Task InitializeAsyncOverride()
        {
            // A false result means no service could be resolved in cross-reference mode, so
            // PageSource is left as it was.
            if (!InitServiceInstance())
            {
                return;
            }

            var serviceProvider = _uiServiceProvider.Resolve<IDomainServiceProvider>();
            var appEnvService = serviceProvider.GetService<IAppEnvService>();

            PageSource = new HierarchicalItemsSourceProvider<LocalVariable, ILocalVariableService>(Options.StoreInfo, _serviceClientFactory, appEnvService, CreateItem, false, Options.ScreenId);

            BindingSource bindingSource;
            // An existing property binding with exactly one source wins. For example, an initial
            // value with two sources falls back to Options.InitialBindingSource.
            if (Options.BindingType == BindingType.PropertyBinding && Options.InitialBindingValue is { BindingType: BindingType.PropertyBinding } && Options.InitialBindingValue.BindingSources?.Count == 1)
            {
                bindingSource = Options.InitialBindingValue.BindingSources.FirstOrDefault();
            }
            else
            {
                bindingSource = Options.InitialBindingSource;
            }

            // With no object id there is nothing to preselect, so only a plain refresh is
            // requested.
            if (bindingSource?.ObjectId is null)
            {
                PageSource.RequestRefresh(null);
                return;
            }

            var selectedVariable = await _service.GetByIdAsync<LocalVariable>(bindingSource.ObjectId.Value).ConfigureAwait(true);
            // If the variable no longer exists, a plain refresh is requested without preselection.
            if (selectedVariable is null)
            {
                PageSource.RequestRefresh(null);
                return;
            }

            // A nested variable's parent is expanded first, so the variable is part of the
            // hierarchical list before its index is queried with the current page request.
            if (selectedVariable.ParentId != null)
            {
                PageSource.MarkItemExpanded(selectedVariable.ParentId.Value, async () =>
                {
                    var index = await _service.GetIndexByIdAsync<LocalVariable>(PageSource.GetPageRequest(), selectedVariable.UniqueId).ConfigureAwait(true);
                    // The comparison is false for a null index, so a variable that is not found is
                    // simply not selected. The initial binding text is restored either way.
                    if (index >= 0)
                    {
                        DataGridSelectionInfo = new SelectionInfo(index.Value);
                    }

                    BindingText = Options.InitialBindingValue?.BindingText;
                }, true, true);
            }
            else
            {
                PageSource.RequestRefresh(async () =>
                {
                    var index = await _service.GetIndexByIdAsync<LocalVariable>(PageSource.GetPageRequest(), selectedVariable.UniqueId).ConfigureAwait(true);
                    if (index >= 0)
                    {
                        DataGridSelectionInfo = new SelectionInfo(index.Value);
                    }

                    BindingText = Options.InitialBindingValue?.BindingText;
                }, false);
            }
        }

        private bool InitServiceInstance()
        {
            // In cross-reference mode the toggle is forced on and the option defaults to the first
            // enum name. Setting SelectedScreenOption here already runs
            // UpdatePageSourceForCrossReference through its setter, which may also write
            // Options.ScreenId.
            if (Options.ShowCrossReferenceSelector)
            {
                if (!IsCrossReferenceSelected)
                {
                    IsCrossReferenceSelected = true;
                }

                if (string.IsNullOrEmpty(SelectedScreenOption))
                {
                    SelectedScreenOption = AllScreenOptions.FirstOrDefault();
                }

                _service = GetLocalVariableService();
                if (_service is null)
                {
                    return false;
                }
            }
            else
            {
                // Outside cross-reference mode, the screen id must come from Options.
                if (!Options.ScreenId.HasValue)
                {
                    throw new InvalidOperationException("ScreenId is not specified.");
                }

                _service = _serviceClientFactory.GetInstance<ILocalVariableService>(Options.StoreInfo, Options.ScreenId.Value);
            }

            return true;
        }

        /// <summary>
        /// The item factory passed to PageSource, which wraps each loaded model for the grid.
        /// </summary>
        private static LocalVariableItem CreateItem(LocalVariable model)
        {
            return new LocalVariableItem(model);
        }

        public override string CreateBindingText(object clickedItem)
        {
            // Anything that is not a LocalVariableItem gives null.
            return CreateBindingText(clickedItem as LocalVariableItem);
        }

        public void SelectedItemsChanged(RangeCollection selectedItems)
        {
            // With no selection the index is -1 and there is no item.
            var index = selectedItems?.GetFirstSelectionIndexOrDefault() ?? -1;
            var item = index < 0 ? null : BaseGrid.GetItemByIndex(index) as LocalVariableItem;

            // With multi-select, or with no single item, only the can-create-binding notification
            // is raised and BindingText is kept.
            if (AllowMultiSelect || item is null)
            {
                OnCanCreateBindingChanged();
                return;
            }

            BindingText = CreateBindingText(item);
        }

        public void RefreshView()
        {
            PageSource?.RequestRefresh();
        }

        private string CreateBindingText(LocalVariableItem item, string propertyFullName = null)
        {
            if (item is null)
            {
                return null;
            }

            // A property binding with no explicit property targets the variable's Value member.
            // For example, a variable "Counter" becomes JoinPropertyNames("$Local", "Counter",
            // "Value").
            if (string.IsNullOrEmpty(propertyFullName) && IsBindingToProperty())
            {
                propertyFullName = nameof(item.Value);
            }

            if (!string.IsNullOrEmpty(propertyFullName))
            {
                return BindingenHelpers.JoinPropertyNames("$Local", item.Model.Name, propertyFullName);
            }

            return BindingenHelpers.JoinPropertyNames("$Local", item.Model.Name);
        }

        private static string GetWatermarkText()
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_LOCAL_VARIABLES");
        }
        public int ScreenOrContentId
        {
            get => _screenOrContentId;
            set
            {
                // Only a changed id rebuilds the service and page source.
                if (SetProperty(ref _screenOrContentId, value))
                {
                    UpdatePageSourceForCrossReference();
                }
            }
        }

        private void UpdatePageSourceForCrossReference()
        {
            // The setters can run before Options is assigned, and then there is nothing to
            // resolve.
            if (Options == null) return;

            // PageSource is cleared first and stays null when no service resolves, so Search then
            // returns early.
            PageSource = null;
            _service = GetLocalVariableService();
            if (_service is not null)
            {
                var serviceProvider = _uiServiceProvider.Resolve<IDomainServiceProvider>();
                var appEnvService = serviceProvider.GetService<IAppEnvService>();

                PageSource = new HierarchicalItemsSourceProvider<LocalVariable, ILocalVariableService>(Options.StoreInfo, _serviceClientFactory, appEnvService, CreateItem, true, _service.ScreenId);
            }

            // The old selection and binding text refer to another screen's variables, so both are
            // reset.
            SelectedRanges.Clear();
            BindingText = string.Empty;
            // ScreenId follows the resolved service and is null when resolution failed.
            ScreenId = _service?.ScreenId;
        }

        public bool IsCrossReferenceSelected
        {
            get => _isCrossReferenceSelected;
            set => SetProperty(ref _isCrossReferenceSelected, value);
        }

        public string SelectedScreenOption
        {
            get => _selectedScreenOption;
            set
            {
                if (SetProperty(ref _selectedScreenOption, value))
                {
                    UpdatePageSourceForCrossReference();
                }
            }
        }

        private ILocalVariableService GetLocalVariableService()
        {
            // Maps the option name to a folder type and object type pair. Any other name gives
            // null.
            return SelectedScreenOption switch
            {
                nameof(GraphicalSelectorScreenOption.ScreenId) =>
                    GetScreenOrContentLocalService(NavigationRootFolderType.Screens, ObjectType.ScreenFolder),
                nameof(GraphicalSelectorScreenOption.ContentId) =>
                    GetScreenOrContentLocalService(NavigationRootFolderType.Content, ObjectType.ContentFolder),
                _ => null
            };
        }

        /// <summary>
        /// Every VariableTypes value except None and Guid, in enum order.
        /// </summary>
        public static IReadOnlyList<VariableTypes> SupportedVariableTypes { get; } =
            Enum
                .GetValues(typeof(VariableTypes))
                .OfType<VariableTypes>()
                .Where(v => v != VariableTypes.None && v != VariableTypes.Guid)
                .ToList();

        /// <summary>
        /// Enum names in declaration order. InitServiceInstance uses the first one as the default
        /// option.
        /// </summary>
        public static IReadOnlyList<string> AllScreenOptions { get; } = Enum.GetNames(typeof(GraphicalSelectorScreenOption));

        /// <summary>
        /// Looks up ScreenOrContentId under the given root folder. A matching object type uses its
        /// UniqueId as the screen id. In screens mode, a ScreenFolderInfo of another type uses its
        /// MasterScreenId instead.
        /// </summary>
        private ILocalVariableService GetScreenOrContentLocalService(NavigationRootFolderType folderType, ObjectType objectType)
        {
            var navigationService = _serviceClientFactory.GetInstance<IScreenDesignService>(Options.StoreInfo);
            var result = navigationService.GetNavigationObjectByIds(new[] { ScreenOrContentId }, folderType);

            if (result.TryGetValue(ScreenOrContentId, out var navigationObject))
            {
                if (navigationObject.ObjectType == objectType)
                {
                    // Writing Options.ScreenId here is what later gives AddVariable its screen id
                    // in cross-reference mode.
                    Options.ScreenId = navigationObject.UniqueId;
                    return _serviceClientFactory.GetInstance<ILocalVariableService>(Options.StoreInfo, navigationObject.UniqueId);
                }

                if (navigationObject is ScreenFolderInfo screenFolderInfo && objectType == ObjectType.ScreenFolder)
                {
                    Options.ScreenId = screenFolderInfo.MasterScreenId;
                    return _serviceClientFactory.GetInstance<ILocalVariableService>(Options.StoreInfo, screenFolderInfo.MasterScreenId);
                }
            }

            // A missing id or a non-matching object gives null and leaves Options.ScreenId
            // unchanged.
            return null;
        }
    }

}
