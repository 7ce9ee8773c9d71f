/*
 * Backs a dialog where the user picks one or more variables as binding sources, ticks level-alarm
 * types when needed, and can create a new variable in place. InitializeAsyncOverride uses Options
 * to create the variable service and the paged item provider, adds data-type filters for alarm
 * targets, and scrolls to the variable that is already bound. Grid selection arrives as index
 * ranges in SelectedRanges. Range changes and alarm checkbox changes call
 * OnCanCreateBindingChanged so that CanExecuteOk is checked again. GetSelectedBindingValuesAsync
 * asks the service for the names in those ranges. Creating a variable validates the name, pushes
 * an undoable add and then selects the new row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Variables.Shared;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;
using Range = Domain.Core.Common.Range;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Modules.Variables.ViewModels
{
    public sealed class VariableBindingSelectorViewModel : MultiSelectionBindingSourceSelectorViewModelBase,
                                                           IDataGridViewModelBase,
                                                           IAlarmTypeSelector,
                                                           INotifyDataErrorInfo
    {
      #region Events

        /// <summary>
        /// Raised for VariableName after every validation, including the one that clears the error
        /// when the name becomes empty, so the view re-reads GetErrors.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

      #endregion

      #region IAlarmTypeSelector implementation

     
        /// <summary>
        /// Set once during initialization from IsLevelAlarmMultiSelectDialog. It uses plain
        /// SetProperty, so unlike the four alarm flags its setter does not re-evaluate the OK
        /// button.
        /// </summary>
        public bool IsTargetLevelAlarm
        {
            get => _isTargetLevelAlarm;
            set => SetProperty(ref _isTargetLevelAlarm, value);
        }

        /// <summary>
        /// The four alarm flags go through SetPropertyLocal so every toggle re-checks CanExecuteOk.
        /// HiHi starts true from its field initializer, so a new level-alarm dialog already passes
        /// EnsureAlarmTypeIsSelected.
        /// </summary>
        public bool IsHiHiAlarmSelected
        {
            get => _isHiHiAlarmSelected;
            set => SetPropertyLocal(ref _isHiHiAlarmSelected, value);
        }

        public bool IsHiAlarmSelected
        {
            get => _isHiAlarmSelected;
            set => SetPropertyLocal(ref _isHiAlarmSelected, value);
        }

        public bool IsLoAlarmSelected
        {
            get => _isLoAlarmSelected;
            set => SetPropertyLocal(ref _isLoAlarmSelected, value);
        }

        public bool IsLoLoAlarmSelected
        {
            get => _isLoLoAlarmSelected;
            set => SetPropertyLocal(ref _isLoLoAlarmSelected, value);
        }

        /// <summary>
        /// The order is fixed as HiHi, Hi, Lo, LoLo, whatever order the boxes were ticked in. For
        /// example, Hi and LoLo checked gives [Hi, LoLo]. The flags are read whether or not
        /// IsTargetLevelAlarm is set, so with the defaults the list holds HiHi.
        /// </summary>
        public IList<AlarmType> GetSelectedAlarmTypes()
        {
            var selectedAlarms = new List<AlarmType>();

            if (IsHiHiAlarmSelected)
            {
                selectedAlarms.Add(AlarmType.HiHi);
            }

            if (IsHiAlarmSelected)
            {
                selectedAlarms.Add(AlarmType.Hi);
            }

            if (IsLoAlarmSelected)
            {
                selectedAlarms.Add(AlarmType.Lo);
            }

            if (IsLoLoAlarmSelected)
            {
                selectedAlarms.Add(AlarmType.LoLo);
            }
            return selectedAlarms;
        }

        /// <summary>
        /// Packs the chosen binding values together with the currently ticked alarm types into the
        /// dialog result.
        /// </summary>
        public override BindingDialogResult GetBindingResult(IList<BindingValue> bindingValues)
        {
            return new VariableBindingDialogResult(bindingValues, GetAlarmTypes());
        }

        /// <summary>
        /// Returns true outside level-alarm mode, so the rule only applies to level-alarm dialogs,
        /// where at least one of the four flags must be set.
        /// </summary>
        public bool EnsureAlarmTypeIsSelected()
        {
            if (!IsTargetLevelAlarm)
            {
                return true;
            }
            return IsHiHiAlarmSelected || IsHiAlarmSelected || IsLoAlarmSelected || IsLoLoAlarmSelected;
        }

        /// <summary>
        /// Same list as GetSelectedAlarmTypes. GetBindingResult reads the alarm types through this
        /// method.
        /// </summary>
        public IList<AlarmType> GetAlarmTypes()
        {
            return GetSelectedAlarmTypes();
        }
        #endregion

        #region Constructor and ViewModelBase implementation

        /// <summary>
        /// Throws ArgumentNullException for a null provider or factory. The variable service is not
        /// created here because it needs Options.StoreInfo, which is only read in
        /// InitializeAsyncOverride. The watermark is resolved once, since SearchWatermark is
        /// get-only.
        /// </summary>
        public VariableBindingSelectorViewModel([NotNull] IUIServiceProvider uiServiceProvider,
                                                IServiceClientFactory serviceClientFactory)
        {
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));

            var domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _propertyObjectFactory = domainServiceProvider.GetService<IPropertyObjectFactory>();

            _variableTypeProvider = uiServiceProvider.Resolve<VariableTypeProvider>();

            AddVariableCommand = new DelegateCommand(AddVariable);

            SearchWatermark = GetWatermarkText();
        }

        public override async Task InitializeAsyncOverride()
        {
            // Must run before the provider is built, because it may append a DataType filter to
            // Options.Filters, and those filters are copied into PageSource below.
            SetSupportedVariableTypes();

            _service = _serviceClientFactory.GetInstance<IVariableService>(Options.StoreInfo);

            var appEnvService = _uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            PageSource = new VariableItemsProvider(Options.StoreInfo,
                                                   _serviceClientFactory,
                                                   appEnvService,
                                                   showValidationErrors: false);

           // Copies each dialog filter into the provider. A null Filters collection adds nothing.
           Options.Filters?.ForEach(x=> PageSource.AddAdditionalFilter(x));

            IsTargetLevelAlarm=IsLevelAlarmMultiSelectDialog();

            // Uses the existing binding's source only when the dialog binds a variable and the
            // current binding is a variable binding with exactly one source. For example, two
            // sources fall back to PrimaryBindingSource.
            var selectedSource = Options.BindingType == BindingType.Variable &&
                                 Options.InitialBindingValue?.BindingType == BindingType.Variable &&
                                 Options.InitialBindingValue.BindingSources?.Count == 1
                ? Options.InitialBindingValue.BindingSources.FirstOrDefault()
                : Options.PrimaryBindingSource;

            // No object id means there is nothing to select, so the grid is just loaded.
            if (selectedSource?.ObjectId == null)
            {
                PageSource.RequestRefresh();
            }
            else
            {
                var selectedVariable = await _service.GetByIdAsync<Variable>(selectedSource.ObjectId.Value).ConfigureAwait(true);
                if (selectedVariable != null)
                {
                    // A variable under a folder needs its root folder expanded before its row
                    // exists, so OpenFolder runs after the expansion. A top-level variable only
                    // needs a refresh with the same callback.
                    if(selectedVariable.RootParentId!=null)
                    {
                        PageSource.MarkItemExpanded(selectedVariable.RootParentId.Value, OpenFolder, true, true);
                    }
                    else
                    {
                       PageSource.RequestRefresh(OpenFolder, false);
                    }
                }
                else
                {
                    // An id that no longer resolves to a variable loads the grid without selecting
                    // anything and leaves BindingText unset.
                    PageSource.RequestRefresh();
                }

                // Runs as a refresh callback. It asks the service for the variable's row index
                // under the grid's current page request (filters and expanded folders), selects
                // that row when the index is zero or more, and then restores the existing binding
                // text. A null index fails the >= 0 test and selects nothing.
                async void OpenFolder()
                {
                    var index = await _service.GetIndexByIdAsync<Variable>(PageSource.GetPageRequest(), selectedVariable.UniqueId).ConfigureAwait(true);
                    if (index >= 0)
                    {
                        DataGridSelectionInfo = new SelectionInfo(index.Value);
                    }

                    BindingText = Options.InitialBindingValue?.BindingText;
                }
            }
        }

        public override bool IsSearchSupported => true;

        public override string SearchWatermark { get; }

        /// <summary>
        /// Does nothing before initialization. Clears the current selection because row indexes
        /// change under a new filter.
        /// </summary>
        public override void Search(string searchText)
        {
            if (PageSource == null)
            {
                return;
            }

            SelectedRanges?.Clear();
            // Name matching goes through a Like filter rather than SearchText, so SearchText is
            // cleared and the previous Name filter is removed. Whitespace-only text therefore
            // shows the unfiltered list, while filters from Options stay in place.
            PageSource.SearchText = null;
            PageSource.RemoveAdditionalFilter("Name");

            if (!string.IsNullOrWhiteSpace(searchText))
            {
                PageSource.AddAdditionalFilter(new PageFilterItem("Name",
                                                                  new[] { searchText.Trim().ToWildCharFilterString() },
                                                                  FilterConditionType.Like));
            }

            // After the refresh, the no-items message shows only for a non-blank search whose
            // filtered count is below 1. Clearing the search always hides it.
            PageSource.RequestRefresh(async () =>
            {
                ShowNoItemFoundMessage = !string.IsNullOrWhiteSpace(searchText) &&
                                         await PageSource.GetCountAsync(PageSource.PageFilters).ConfigureAwait(true) < 1;
            }, true);
        }

        /// <summary>
        /// The setter moves the RangeChanged subscription from the old collection to the new one,
        /// so only the current collection re-evaluates the OK button. It raises no property change
        /// itself.
        /// </summary>
        public RangeCollection SelectedRanges
        {
            get => _selectedRanges;
            set
            {
                if (_selectedRanges != null)
                {
                    _selectedRanges.RangeChanged -= SelectedRangesOnCollectionChanged;
                }

                _selectedRanges = value;

                if (_selectedRanges != null)
                {
                    _selectedRanges.RangeChanged += SelectedRangesOnCollectionChanged;
                }

            }
        }

        private void SelectedRangesOnCollectionChanged(object sender, EventArgs e)
        {
            OnCanCreateBindingChanged();
        }

        public VariableItemsProvider PageSource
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

        /// <summary>
        /// Each actual change starts validation without awaiting it. Results reach the view later
        /// through HasErrors, CanCreateVariable and ErrorsChanged.
        /// </summary>
        public string VariableName
        {
            get => _variableName;
            set
            {
                if (SetProperty(ref _variableName, value))
                {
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

        public IList<string> SupportedVariableTypes
        {
            get => _supportedVariableTypes;
            private set => SetProperty(ref _supportedVariableTypes, value);
        }

        public string VariableType
        {
            get => _variableType;
            set => SetProperty(ref _variableType, value);
        }

        /// <summary>
        /// The early return makes this run only once, so repeated initialization does not append a
        /// second DataType filter. The BoolAlarm and LevelAlarm subtypes restrict both the rows
        /// shown (DataType In filter) and the types offered for new variables. Any other subtype
        /// takes the provider's list unchanged.
        /// </summary>
        private void SetSupportedVariableTypes()
        {
            if (SupportedVariableTypes != null)
            {
                return;
            }

            string[] supportedTypes = null;

            switch (Options.TargetSubType)
            {
                case "BoolAlarm":

                    supportedTypes = VariableHelper.GetSupportedDataTypesForBoolAlarm();

                    Options.Filters = AddOrUpdateCollection(Options.Filters, new PageFilterItem("DataType",
                                                                                                       VariableHelper.GetSupportedDataTypesForBoolAlarm(),
                                                                                                       FilterConditionType.In));

                    break;
                case "LevelAlarm":

                    supportedTypes = VariableHelper.GetSupportedDataTypesForLevelAlarm();
                    Options.Filters = AddOrUpdateCollection(Options.Filters, new PageFilterItem("DataType",
                                                                                                       VariableHelper.GetSupportedDataTypesForLevelAlarm(),
                                                                                                       FilterConditionType.In));

                    break;
            }

            SupportedVariableTypes = supportedTypes != null
                                         ? _variableTypeProvider.SupportedVariableTypes?
                                                                .Where(variableType => supportedTypes.Contains(variableType)).ToList()
                                         : _variableTypeProvider.SupportedVariableTypes;

            // Defaults to the first allowed type. An empty or null list leaves VariableType null,
            // which keeps CanCreateVariable false.
            VariableType = SupportedVariableTypes?.FirstOrDefault();
        }

        /// <summary>
        /// Appends without checking for duplicates, creating a list when the collection is null.
        /// The result must be assigned back by the caller, as the callers do with Options.Filters.
        /// </summary>
        private static ICollection<T> AddOrUpdateCollection<T>(ICollection<T> collection, T item)
            where T : class
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (collection == null)
            {
                collection = new List<T>() { item };
            }
            else
            {
                collection.Add(item);
            }

            return collection;
        }

        /// <summary>
        /// CanCreateVariable and _error are reset first, so a stale success cannot be used while
        /// the async check runs. An empty name clears the error but returns false.
        /// </summary>
        private async Task<bool> ValidateVariableNameAsync(string variableName)
        {
            CanCreateVariable = false;
            _error = null;

            if (string.IsNullOrEmpty(variableName))
            {
                HasErrors = false;
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(VariableName)));
                return false;
            }

            // The helper returns error text, or null when the name is acceptable. Creation also
            // needs a chosen VariableType. The result is true when there is no error, even if no
            // type is chosen.
            _error = await VariableAddAction.CanCreateVariableAsync(_service, variableName).ConfigureAwait(true);
            HasErrors = _error != null;

            CanCreateVariable = !HasErrors && VariableType != null;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(VariableName)));

            return !HasErrors;
        }

        /// <summary>
        /// Errors are reported only for VariableName, as a single message. Every other property,
        /// and a valid name, get null.
        /// </summary>
        IEnumerable INotifyDataErrorInfo.GetErrors(string propertyName)
        {
            if (propertyName == nameof(VariableName) && !string.IsNullOrEmpty(_error))
            {
                return new[] { _error };
            }

            return null;
        }

        /// <summary>
        /// Bound to AddVariableCommand. The name is validated again right before creating, because
        /// the earlier un-awaited validation may be out of date. Name and type are captured first
        /// so that edits during the awaits do not change what is added.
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

            var type = VariableType;
            await VariableUiHelper.HandleApplicationLimitAsync(() => AddAndSelectVariableAsync(variableName, type)).ConfigureAwait(true);
        }
        /// <summary>
        /// The new variable is added through an undoable paste command with the Add action on the
        /// current context's undo stack. Clearing VariableName afterwards re-runs validation on an
        /// empty name, which resets the error and disables creation. The refresh callback then
        /// selects the new row. The method returns true in every case.
        /// </summary>
        private async Task<bool> AddAndSelectVariableAsync(string variableName, string type)
        {
            var varToAdd = VariableAddAction.CreateNewItemToAdd(_propertyObjectFactory, variableName, type);

            var undoCommand = new VariablePasteCommand(_service, new[] {varToAdd},
                                                       new VariableBackupData(_service, null), null, UndoableAction.Add, false);

            await AppContextProvider.CurrentContext.AddToUndoStack(undoCommand).ConfigureAwait(true);
            VariableName = null;
            ShowNoItemFoundMessage = false;
            PageSource.SearchText = null;
            PageSource.RequestRefresh(() => RefreshCallbacks(varToAdd), false);

            return true;
        }
        /// <summary>
        /// Looks up the new variable's row after the refresh and selects it when an index comes
        /// back. A negative index yields a null item. A null index passes the &lt; 0 test and is
        /// looked up as -1. The selected-item event is raised in every case.
        /// </summary>
        private async Task RefreshCallbacks(Variable varToAdd)
        {
            var index = await PageSource.GetIndexByIdAsync(varToAdd.UniqueId).ConfigureAwait(true);
            if (index != null)
            {
                DataGridSelectionInfo = new SelectionInfo(index.Value);
            }

            var item = index < 0 ? null : BaseGrid.GetItemByIndex(index ?? -1) as VariableItem;
            OnSelectedItemChanged(new SelectedItemChangedEventArgs(item));
        }
        /// <summary>
        /// Returns an empty array before initialization or with no selection. Otherwise it queries
        /// only Name and FolderName for the selected index ranges under the grid's page request, so
        /// rows not loaded in the grid are still resolved. For example, one range 2..4 gives three
        /// binding values.
        /// </summary>
        public override async Task<IList<BindingValue>> GetSelectedBindingValuesAsync(CancellationToken cancellationToken = default)
        {
            if (_service == null || SelectedRanges == null || SelectedRanges.Count == 0)
            {
                return Array.Empty<BindingValue>();
            }

            var variableNames = await _service.GetPropertiesByRangeAsync(PageSource.GetPageRequest(), ToIndexRange(SelectedRanges),
                                                                         v => new VariableInfo()
                                                                              {
                                                                                  Name = v.Name,
                                                                                  FolderName = v.FolderName
                                                                              }, cancellationToken).ConfigureAwait(true);

            // These texts carry no property part, unlike single-selection text built from a
            // VariableItem, which may add "Value".
            return variableNames.Select(name => new BindingValue() { BindingText = CreateBindingText(name.FolderName, name.Name, null) }).ToList();
        }

        /// <summary>
        /// Safe to call before initialization, because a null PageSource is skipped.
        /// </summary>
        public void RefreshView()
        {
            PageSource?.RequestRefresh();
        }

        private static string GetWatermarkText()
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TAB_VARIABLE_TITLE");
        }

        /// <summary>
        /// Copies each grid range's start and end unchanged. EndIndex is inclusive, as the loop in
        /// IsAnyNonPrimitiveTypeVariableSelected shows.
        /// </summary>
        private static Domain.Core.Common.RangeCollection ToIndexRange(RangeCollection rangeCollection)
        {
            return new Domain.Core.Common.RangeCollection(rangeCollection.Select(r => new Range(r.StartIndex, r.EndIndex)));
        }


        /// <summary>
        /// Projection target, so the range query only transfers the two fields needed to build the
        /// binding text.
        /// </summary>
        private sealed class VariableInfo
        {
            public string Name { get; set; }

            public string FolderName { get; set; }
        }

        /// <summary>
        /// Checks are made in order. A level-alarm dialog with no alarm type fails first. Variable,
        /// VariableRecord and Container targets need a non-empty selection with no non-primitive
        /// variable. Single selection then defers to the base rule, and multi-selection needs at
        /// least one range.
        /// </summary>
        public override bool CanExecuteOk()
        {
            if(IsTargetLevelAlarm  && !EnsureAlarmTypeIsSelected())
            {
                return false;
            }

           if( Options.TargetType is ObjectType.Variable or ObjectType.VariableRecord or ObjectType.Container)
            {
                if(IsAnyNonPrimitiveTypeVariableSelected() || !(SelectedRanges?.Count > 0))
                {
                    return false;
                }
            }

            if (!AllowMultiSelect)
            {
                return base.CanExecuteOk();
            }

            return SelectedRanges?.Count > 0;
        }

        /// <summary>
        /// Walks every index of every range, inclusive. Rows that the grid cannot return, or that
        /// have no Model, give null and are treated as primitive. So only loaded non-primitive rows
        /// block OK. The cost grows with the number of selected rows.
        /// </summary>
        private bool IsAnyNonPrimitiveTypeVariableSelected()
        {
            if(SelectedRanges ==null)
            {
                return false;
            }
            foreach (var range in SelectedRanges)
            {
                for (var i = range.StartIndex; i <= range.EndIndex; i++)
                {
                    var variable = BaseGrid?.GetItemByIndex(i) as VariableItem;
                    bool? isPrimitiveType = variable?.Model?.IsPrimitiveType;

                    if (isPrimitiveType == false)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Text for a clicked grid row. Anything that is not a VariableItem gives null.
        /// </summary>
        public override string CreateBindingText(object clickedItem)
        {
            return CreateBindingText(clickedItem as VariableItem, null);
        }

        /// <summary>
        /// Uses the first selected index, or -1 when there is none. In single selection a found row
        /// writes BindingText directly. In multi-selection, or with no row, only the OK state is
        /// re-evaluated.
        /// </summary>
        public void SelectedItemsChanged(RangeCollection selectedItems)
        {
            var firstItemIndex = selectedItems?.GetFirstSelectionIndexOrDefault(-1) ?? -1;
            var firstItem = firstItemIndex < 0 ? null : BaseGrid.GetItemByIndex(firstItemIndex) as VariableItem;

            if (AllowMultiSelect || firstItem == null)
            {
                OnCanCreateBindingChanged();
            }
            else
            {
                BindingText = CreateBindingText(firstItem, null);
            }
        }

        /// <summary>
        /// With no property given and IsBindingToProperty true, the binding targets the variable's
        /// "Value" property.
        /// </summary>
        private string CreateBindingText(VariableItem item, string propertyFullName)
        {
            if(item==null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(propertyFullName) && IsBindingToProperty())
            {
                propertyFullName = "Value";
            }

            var variable = item.Model;
            return CreateBindingText(variable.FolderName, variable.Name, propertyFullName);
        }

        /// <summary>
        /// Joins only the parts that are present. An empty folder with no property gives the bare
        /// name, and a folder with a property joins all three. For example, folder "F", name "V"
        /// and property "Value" become JoinPropertyNames("F", "V", "Value").
        /// </summary>
        private static string CreateBindingText(string folderName, string variableName, string propertyFullName)
        {
            if (string.IsNullOrEmpty(folderName))
            {
                return string.IsNullOrEmpty(propertyFullName)
                           ? variableName
                           : PropertyExtensions.JoinPropertyNames(variableName, propertyFullName);
            }

            if (string.IsNullOrEmpty(propertyFullName))
            {
                return PropertyExtensions.JoinPropertyNames(folderName, variableName);
            }

            return PropertyExtensions.JoinPropertyNames(folderName, variableName, propertyFullName);
        }

        /// <summary>
        /// Re-evaluates the OK button after every assignment, even when SetProperty found the value
        /// unchanged, because its result is ignored.
        /// </summary>
        private void SetPropertyLocal(ref bool field, bool value)
        {
            SetProperty(ref field, value);
            OnCanCreateBindingChanged();
        }

        /// <summary>
        /// Level-alarm mode needs both multi-selection and a VariableRecord target whose subtype
        /// string equals the LevelAlarm enum name.
        /// </summary>
        private bool IsLevelAlarmMultiSelectDialog()
        {
            bool result = false;
            if (AllowMultiSelect && Options.TargetType == ObjectType.VariableRecord)
            {
                result = Options.TargetSubType == AlarmRecordType.LevelAlarm.ToString();
            }

            return result;
        }

        #endregion

        #region Fields

        private readonly IUIServiceProvider _uiServiceProvider;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly VariableTypeProvider _variableTypeProvider;

        private VariableItemsProvider _pageSource;
        /// <summary>
        /// Null until InitializeAsyncOverride runs. Search, RefreshView and
        /// GetSelectedBindingValuesAsync check for that, but the variable-creation path does not.
        /// </summary>
        private IVariableService _service;
        private SelectionInfo _dataGridSelectionInfo;
        private string _variableType;
        private string _variableName;

        private IList<string> _supportedVariableTypes;

        private bool _canCreateVariable;
        private bool _hasErrors;

        /// <summary>
        /// Message from the last name validation. It is null for an empty or valid name, and
        /// GetErrors reads it.
        /// </summary>
        private string _error;
        private bool _isTargetLevelAlarm;
        private bool _isHiHiAlarmSelected = true;
        private bool _isHiAlarmSelected;
        private bool _isLoAlarmSelected;
        private bool _isLoLoAlarmSelected;
        private RangeCollection _selectedRanges;

        #endregion
    }
}
