/*
 * Drives a docked search-and-replace pane for cross references: bindings, converter bindings,
 * direct text and security levels. The user picks a source type, then search text and scope
 * checkboxes. Search commits pending edits, takes the command lock, builds a search request and
 * streams the service's results into SearchItems on a background task. Row selection arrives as
 * index ranges and rebuilds the selected items, the array-indirect choices and the Replace button
 * state. Replace first asks the service which selected items are inconsistent, confirms with the
 * user, leaves those items out and replaces the rest. Undo writes each replaced item's original
 * source path back and searches again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.ScreenDesign;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Modules.CrossReference.Constants;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Events;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.CrossReferenceManagement;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Prism.Commands;
using Bellero.Infrastructure.SearchUtility;
using DelegateCommand = Prism.Commands.DelegateCommand;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
using BindingMode = Domain.Core.BindingSystem.BindingMode;
using BindingHelper = Bellero.DomainLayer.Interface.Helpers.BindingHelper;

namespace Bellero.Modules.CrossReference.ViewModels
{
    /// <summary>
    /// Most setters in this class cascade into UpdateCanReplace or RaiseCanExecuteChanged, so the
    /// toolbar buttons and tooltip track the form without being polled.
    /// </summary>
    public class CrossReferenceViewModel : ToolViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// The cross-reference service is fetched without store info. The screen design and binding
        /// services below are fetched with the StoreInfo current when the constructor runs.
        /// </summary>
        private readonly ICrossReferenceService _crossReferenceService;
        /// <summary>
        /// Both application services are read through a null-conditional, so they stay null when no
        /// IApplicationService resolves.
        /// </summary>
        private readonly IMessageDialogService _messageDialogService;
        private readonly IProgressService _progressService;
        private readonly IScreenDesignService _screenDesignService;
        private readonly IBindingService _bindingService;
        private MarkerItem _selectedSourceType;
        private ObservableCollection<ScopeTypeItem> _scopeTypeItems;
        /// <summary>
        /// The chosen array-indirect option. GetReplaceInfo turns it into ReplaceOption.FullReplace
        /// (a ReplaceAll) or into ObjectNameToReplace (its DisplayText).
        /// </summary>
        private ReplaceModel _selectedArrayIndirectModel;
        /// <summary>
        /// One list instance, created in the constructor and later only cleared and refilled in
        /// place by OnSelectionChanged and ResetDataBeforeSearch. Property-change notifications for
        /// it are therefore raised by hand.
        /// </summary>
        private IList<IReferenceItem> _selectedReferenceItems;
        /// <summary>
        /// Working list that PopulateArrayIndirectList edits in place. Each rebuild ends by
        /// assigning a distinct copy through ArrayIndirectList, which makes that copy the new
        /// working list.
        /// </summary>
        private IList<ReplaceModel> _arrayIndirectList;
        /// <summary>
        /// Non-null only while Search is running. CancelSearch and BlockSearch use it to stop the
        /// stream, and Search clears it in its finally block.
        /// </summary>
        private CancellationTokenSource _cancelSearchTokenSource;
        private string _searchText;
        private string _replaceText;
        private string _selectedExpression;

        /// <summary>
        /// Comparison operators offered for security-level searches. The chosen one becomes
        /// SelectedSecurityLevelExpression, the left part of SecurityLevelSearchText.
        /// </summary>
        public string[] SecurityLevelExpressions { get; } = { "==", "!=", ">", "<", "<=", ">=" };
        
        /// <summary>
        /// Tri-state select-all: true or false means every top-level scope has that state, and null
        /// means they are mixed.
        /// </summary>
        private bool? _selectAllSelected;
        private bool _isCaseSensitive;
        private bool _canSearch;
        private bool _canReplace;
        private bool _canUndo;
        /// <summary>
        /// Holds the numeric level to compare against. It is written after the '?' in
        /// SecurityLevelSearchText and parsed back as an integer in GetNonBindingSearchInfo.
        /// </summary>
        private int _selectedSecurityLevelOperator;
        private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
        /// <summary>
        /// Used as the security-level replacement value when ReplaceText is empty.
        /// </summary>
        private int _replaceSecurityLevel;
        private bool _isArrayIndirect;
        private bool _isEmptyData;
        private bool _isSearchComplete;
        private int _foundItems;
        private bool _isReplaceComplete;
        private int _replacedItemsCount;
        private Guid? _lastScreenUniqueId;
        private RangeCollection _selectedRanges;
        /// <summary>
        /// Switched by UpdateCanReplace between the normal replace tooltip and the text-editor
        /// tooltip.
        /// </summary>
        private string _replaceToolTipKey = CrossReferenceLocalizationKeys.ReplaceTooltip;
        private string _additionalProviderName;
        private readonly IJumpToObjectNavigationManager _jumpToObjectNavigationManager;
        /// <summary>
        /// Last confirmed binding selector result, reused to pre-fill the next dialog. It is
        /// cleared when the source type changes or the project closes.
        /// </summary>
        private BindingDialogResult _previousDialogResult;
        /// <summary>
        /// Source type the current results were searched with. UpdateCanReplace enables Replace
        /// only while this equals SelectedSourceType, so switching type blocks replacing until a
        /// new search runs.
        /// </summary>
        private MarkerItem _searchedType;
        /// <summary>
        /// Number of parts expected when SecurityLevelSearchText is split on '?': the operator and
        /// the level.
        /// </summary>
        private const int StringLength = 2;

        #endregion

        #region Constructor

        public CrossReferenceViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) 
            : base(uiServiceProvider)
        {
            // Only the factory is checked here; uiServiceProvider is handed straight to the base
            // constructor.
            if (serviceClientFactory == null)
            {
                throw Exceptions.ArgumentNull(nameof(serviceClientFactory));
            }

            _crossReferenceService = serviceClientFactory.GetInstance<ICrossReferenceService>();
            _messageDialogService = uiServiceProvider.Resolve<IApplicationService>()?.MessageDialogService;
            _progressService = uiServiceProvider.Resolve<IApplicationService>()?.ProgressService;
            _screenDesignService = serviceClientFactory.GetInstance<IScreenDesignService>(StoreInfo);
            _bindingService = serviceClientFactory.GetInstance<IBindingService>(StoreInfo);
            _bindingSelectorDialogManager = uiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            _jumpToObjectNavigationManager = uiServiceProvider.Resolve<IJumpToObjectNavigationManager>();

            // The pane reacts to application-wide events: cancel requests, quick searches from
            // elsewhere, language-table switches, the project lifecycle and script-mode changes.
            var eventManager = uiServiceProvider.Resolve<IEventManager>();
            eventManager.Subscribe<CancelSearchEventArgs>(BlockSearch);
            eventManager.Subscribe<QuickReferenceSearchEventArgs>(QuickReferenceSearch);
            eventManager.Subscribe<SelectedLanguageChangedArgs>(OnLanguageTableChanged);
            eventManager.Subscribe<ProjectCreatedEventArgs>(OnProjectCreated);
            eventManager.Subscribe<ProjectClosedEventArgs>(OnProjectClosed);
            eventManager.Subscribe<ScriptModeChangeEventArgs>(_ => ResetDataOnScriptModeChange());

            SelectSourceTypeCommand = new DelegateCommand<MarkerItem>(OnSourceTypeSelection);
            ShowReplaceBindingSelectorCommand = new DelegateCommand(OnShowReplaceBindingSelector);
            ScopeTypeSelectedCommand = new DelegateCommand<ScopeTypeItem>(ScopeTypeSelected);
            // Search, Replace and Undo are wrapped by ExecuteToolbarCommand. Their CanExecute
            // reads flags whose setters call RaiseCanExecuteChanged.
            SearchCommand = new DelegateCommand(() => ExecuteToolbarCommand(Search), () => CanSearch);
            ReplaceCommand = new DelegateCommand(() => ExecuteToolbarCommand(Replace), () => CanReplace);
            UndoCommand = new DelegateCommand(() => ExecuteToolbarCommand(Undo), () => CanUndo);
            ArrayIndirectDropDownCommand = new DelegateCommand<ReplaceModel>(ArrayIndirectSelected, _ => ArrayIndirectList.Any());
            CancelSearchCommand = new DelegateCommand(CancelSearch);
            GoToSourceCommand = new DelegateCommand<IReferenceItem>(OnGoToSource);
            // This runs the full SelectedSourceType setter cascade before the collections below
            // exist. It still completes: with empty replace text, PopulateArrayIndirectList
            // returns early because nothing is selected, and UpdateCanReplace reads the selection
            // with null-conditional access. An empty SupportedSourceTypes yields null, which the
            // setter ignores.
            SelectedSourceType = SupportedSourceTypes.FirstOrDefault();
            SelectAllSelected = true;
            IsCaseSensitive = false;
            // Created after the source-type cascade above and used by every later search, clear
            // and selection step.
            SearchItems = new MessageQueue<IReferenceItem>(true);
            SelectedReferenceItems = new List<IReferenceItem>();
            ArrayIndirectList = new List<ReplaceModel>();
        }

        /// <summary>
        /// Commits pending property-grid edits and screen-design edits first, so the service sees
        /// the latest data. The application command lock is then held across the whole awaited
        /// action, including the follow-up search that Undo performs.
        /// </summary>
        private async Task ExecuteToolbarCommand(Func<Task> action)
        {
            PropertyChangeCommitHelper.CommitChanges();
            UiServiceProvider.Resolve<IScreenDesignContext>().CommitChanges();
            using (await ApplicationContext.GetCommandLock())
            {
                await action();
            }
        }

        /// <summary>
        /// The script-mode event may arrive on any thread. The reset runs directly on the UI thread
        /// and otherwise is queued to the dispatcher. It is skipped when there is no application or
        /// the dispatcher is shutting down.
        /// </summary>
        private void ResetDataOnScriptModeChange()
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished)
            {
                return;
            }

            if (dispatcher.CheckAccess())
            {
                ResetDataBeforeSearch();
            }
            else
            {
                dispatcher.InvokeAsync(ResetDataBeforeSearch);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised from the finally block of Search, so listeners hear of it after a completed,
        /// cancelled or failed search alike.
        /// </summary>
        public event EventHandler SearchCompleted;
        /// <summary>
        /// Raised first in OnApplicationLanguageChanged, before labels and display names are
        /// refreshed.
        /// </summary>
        public event EventHandler ClearAllFilters;

        /// <summary>
        /// Recomputes StoreInfo from the project that is now current. The services fetched in the
        /// constructor are not re-fetched.
        /// </summary>
        private void OnProjectCreated(object obj)
        {
            StoreInfo = GetStoreInfo();
        }

        /// <summary>
        /// Returns null when no project id is current. The StoreInfo getter then retries on every
        /// read.
        /// </summary>
        private StoreInfo GetStoreInfo()
        {
            var projectId = UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>().CurrentProjectId;
            return projectId == null ? null : new StoreInfo { StoreType = StoreType.Project, StoreId = projectId.Value };
        }

        /// <summary>
        /// Resets the form when the project closes. Results are cleared through the dispatcher
        /// because the event may come off the UI thread. If the first source type is already
        /// selected, its setter returns early, which is why the text fields and dialog memory are
        /// also cleared explicitly here.
        /// </summary>
        private void OnProjectClosed(object obj)
        {
            IsSearchInProgress = false;
            Application.Current.Dispatcher.InvokeAsync(() => SearchItems?.Clear());
            SearchText = null;
            ReplaceText = null;
            LastSelectedScreenId = null;
            SelectedSourceType = SupportedSourceTypes.FirstOrDefault();
            FoundItems = 0;
            IsReplaceComplete = false;
            IsSearchComplete = false;
            CanUndo = false;
            SelectedSecurityLevelExpression = null;
            SelectedSecurityLevelOperator = 0;
            // Set to null, the lazy getter recomputes StoreInfo on its next read from whatever
            // project is then current.
            StoreInfo = null;
            _searchedType = null;
            _previousDialogResult = null;
        }
        #endregion

        #region Commands
        public DelegateCommand<MarkerItem> SelectSourceTypeCommand { get; }
        public DelegateCommand ShowReplaceBindingSelectorCommand { get; }
        public DelegateCommand<ScopeTypeItem> ScopeTypeSelectedCommand { get; }
        public DelegateCommand SearchCommand { get; }
        public DelegateCommand ReplaceCommand { get; set; }
        public DelegateCommand UndoCommand { get; set; }
        public DelegateCommand<IReferenceItem> GoToSourceCommand { get; set; }
        public DelegateCommand<ReplaceModel> ArrayIndirectDropDownCommand { get; set; }
        public DelegateCommand CancelSearchCommand { get; }
        #endregion

        #region Properties

        public override ToolPaneLocation PreferredLocation => ToolPaneLocation.Top;
        
        private const double PreferredHeightValue = 150.0;

        public override double PreferredHeight => PreferredHeightValue;

        public override string Id => GlobalView.CrossReference.ToString();
        
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText(
            "Bellero.CrossReference.Localization",
            "TAB_CROSSREFERENCE_TITLE");

        /// <summary>
        /// A non-null value is pushed into every top-level scope, and each scope's children are
        /// then adjusted. A null value (mixed) leaves all items untouched and only notifies the
        /// view.
        /// </summary>
        public bool? SelectAllSelected
        {
            get => _selectAllSelected;
            set
            {
                _selectAllSelected = value;
                if (_selectAllSelected.HasValue && ScopeTypeItems != null)
                {
                    foreach (var scopeType in ScopeTypeItems)
                    {
                        scopeType.SelectedScopeType = _selectAllSelected.Value;
                        SelectChildScopes(scopeType);
                    }
                }

                OnPropertyChanged(nameof(SelectAllSelected));
            }
        }

        /// <summary>
        /// Keeps children consistent with their parent. A checked parent with no checked child gets
        /// its first child checked, so a selected parent always contributes at least one child
        /// scope. An unchecked parent unchecks all its children. Items without a child list are
        /// left alone.
        /// </summary>
        private static void SelectChildScopes(ScopeTypeItem selectedScopeItem)
        {
            if (selectedScopeItem.ChildScopes == null)
            {
                return;
            }

            if (selectedScopeItem.SelectedScopeType)
            {
                if (selectedScopeItem.ChildScopes.Any(childScope => childScope.SelectedScopeType))
                {
                    return;
                }

                selectedScopeItem.ChildScopes.First().SelectedScopeType = true;
            }
            else
            {
                foreach (var childScope in selectedScopeItem.ChildScopes)
                {
                    childScope.SelectedScopeType = false;
                }
            }
        }

        private MessageQueue<IReferenceItem> _searchedData;
        public MessageQueue<IReferenceItem> SearchItems
        {
            get => _searchedData;
            set => SetProperty(ref _searchedData, value);
        }

        /// <summary>
        /// Found, Replaced and Items are re-read on each get; OnApplicationLanguageChanged raises
        /// change notifications for them.
        /// </summary>
        public string Found => LocalizationTextProvider.Default.GetLocalizedText(
            "Bellero.CrossReference.Localization",
            "SEARCH_ITEMS_FOUND");

        public string Replaced => LocalizationTextProvider.Default.GetLocalizedText(
            "Bellero.CrossReference.Localization",
            "REPLACE_ITEMS_FOUND");

        public string Items => LocalizationTextProvider.Default.GetLocalizedText(
            "Bellero.CrossReference.Localization",
            "ITEMS");

        public bool IsCaseSensitive
        {
            get => _isCaseSensitive;
            set => SetProperty(ref _isCaseSensitive, value);
        }

        public bool CanSearch
        {
            get => _canSearch;
            set
            {
                // SetProperty alone would not refresh the button, so CanExecuteChanged is raised
                // explicitly.
                SetProperty(ref _canSearch, value);
                SearchCommand?.RaiseCanExecuteChanged();
            }
        }

        public bool CanReplace
        {
            get => _canReplace;
            set
            {
                SetProperty(ref _canReplace, value);
                ReplaceCommand?.RaiseCanExecuteChanged();
                // IsArrayIndirectReplace is derived from CanReplace, so it is announced whenever
                // CanReplace is assigned.
                OnPropertyChanged(nameof(IsArrayIndirectReplace));
            }
        }

        public string ReplaceToolTip => LocalizationTextProvider.Default.GetLocalizedText(
            "Bellero.CrossReference.Localization", 
            _replaceToolTipKey);

        public bool CanUndo
        {
            get => _canUndo;
            set
            {
                SetProperty(ref _canUndo, value);
                UndoCommand?.RaiseCanExecuteChanged();
            }
        }

        private StoreInfo _storeInfo;
        public StoreInfo StoreInfo
        {
            // A null result is not cached, so each read retries until a project is open.
            get => _storeInfo ?? (_storeInfo = GetStoreInfo());
            private set => SetProperty(ref _storeInfo, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // Any non-empty text enables Search. The SelectedSourceType setter re-enables it
                // afterwards for security-level searches, which use no text.
                CanSearch = !string.IsNullOrEmpty(_searchText);
                SearchCommand?.RaiseCanExecuteChanged();
            }
        }

        public string ReplaceText
        {
            get => _replaceText;
            set
            {
                SetProperty(ref _replaceText, value);
                // A new replacement text can change the array-indirect options (an array-indirect
                // text collapses them), so they are rebuilt before replace enablement is checked.
                PopulateArrayIndirectList();
                UpdateCanReplace();
            }
        }

        public int ReplaceSecurityLevel
        {
            get => _replaceSecurityLevel;
            set
            {
                SetProperty(ref _replaceSecurityLevel, value);
                UpdateCanReplace();
            }
        }

        /// <summary>
        /// Set only for the converter source type; null for every other type.
        /// </summary>
        public string AdditionalProviderName
        {
            get => _additionalProviderName;
            private set => SetProperty(ref _additionalProviderName, value);
        }

        /// <summary>
        /// Null values and reselecting the same type are ignored, so results and text survive a
        /// repeat click. A real change drops the dialog memory and _searchedType, which disables
        /// Replace for old results. It also recalculates the template, clears both texts, reloads
        /// the scope list with all scopes checked and resets the completion counters. SearchItems
        /// itself is not cleared here.
        /// </summary>
        public MarkerItem SelectedSourceType
        {
            get => _selectedSourceType;
            set
            {
                if (value == null)
                {
                    return;
                }

                if (!SetProperty(ref _selectedSourceType, value))
                {
                    return;
                }

                LastSelectedScreenId = null;
                _searchedType = null;
                _previousDialogResult = null;
                OnPropertyChanged(nameof(SelectedBindingType));
                UpdateSelectedTemplateType(value);
                OnPropertyChanged(nameof(TemplateType));
                // Clearing SearchText sets CanSearch to false, so the security-level override
                // below must come after it.
                SearchText = string.Empty;
                ReplaceText = string.Empty;
                ScopeTypeItems = CrossReferenceViewHelper.GetSupportedScopeTypes(_selectedSourceType.Name);
                SelectAllSelected = true;
                if (TemplateType == SearchTemplateType.SecurityLevel)
                {
                    CanSearch = true;
                }

                AdditionalProviderName = value is NonBindingMarkerItem nonBindingMarkerItem 
                                            && nonBindingMarkerItem.SourceType == NonBindingType.Converter
                    ? NonBindingType.Converter.ToString()
                    : null;
                IsSearchComplete = false;
                IsReplaceComplete = false;
                FoundItems = 0;
            }
        }

        /// <summary>
        /// Name matching ignores case. "SecurityLevel" and "DirectText" select their own templates,
        /// and any other name, such as a binding type, falls back to GeneralBinding.
        /// </summary>
        private void UpdateSelectedTemplateType(MarkerItem value)
        {
            TemplateType = value.Name.Equals(nameof(NonBindingSourceType.SecurityLevel), StringComparison.OrdinalIgnoreCase)
                ? SearchTemplateType.SecurityLevel
                : value.Name.Equals(nameof(NonBindingSourceType.DirectText), StringComparison.OrdinalIgnoreCase)
                    ? SearchTemplateType.DirectText
                    : SearchTemplateType.GeneralBinding;
            OnPropertyChanged(nameof(TemplateType));
        }

        public ObservableCollection<ScopeTypeItem> ScopeTypeItems
        {
            get => _scopeTypeItems;
            private set
            {
                _scopeTypeItems = value;
                OnPropertyChanged(nameof(ScopeTypeItems));
            }
        }

        public IEnumerable<MarkerItem> SupportedSourceTypes => CrossReferenceViewHelper.SourceTypes;

        /// <summary>
        /// Assigned only in the constructor; afterwards OnSelectionChanged refills the same
        /// instance.
        /// </summary>
        public IList<IReferenceItem> SelectedReferenceItems
        {
            get => _selectedReferenceItems;
            private set
            {
                SetProperty(ref _selectedReferenceItems, value);
                UpdateCanReplace();
            }
        }

        public bool IsReplaceComplete
        {
            get => _isReplaceComplete;
            set => SetProperty(ref _isReplaceComplete, value);
        }

        public int ReplacedItemsCount
        {
            get => _replacedItemsCount;
            set => SetProperty(ref _replacedItemsCount, value);
        }

        /// <summary>
        /// The exact items passed to the last successful ReplaceAsync. Undo groups them by
        /// SourcePath to restore the original texts.
        /// </summary>
        public IList<IReferenceItem> ReplacedItems { get; private set; }

        public bool IsArrayIndirectReplace => CanReplace && IsArrayIndirect;

        public bool IsArrayIndirect
        {
            get => _isArrayIndirect;
            set
            {
                SetProperty(ref _isArrayIndirect, value);
                OnPropertyChanged(nameof(IsArrayIndirectReplace));
            }
        }

        /// <summary>
        /// Source types kept as array-indirect candidates when the selected binding type is
        /// GraphicObject.
        /// </summary>
        private static readonly HashSet<string> GraphicObjectArrayIndirectObjectTypes = new HashSet<string>
        {
            nameof(ObjectType.GraphicObject), 
            nameof(ObjectType.Screen),
            nameof(ObjectType.Content), 
            nameof(ObjectType.MasterScreen),
        };

        public IList<ReplaceModel> ArrayIndirectList
        {
            get => _arrayIndirectList;
            private set
            {
                // IsArrayIndirect is recomputed only when the list reference changes.
                // PopulateArrayIndirectList always assigns a new list, so each rebuild refreshes
                // the flag.
                if (SetProperty(ref _arrayIndirectList, value))
                {
                    IsArrayIndirect = _arrayIndirectList.Any();
                }
            }
        }

        public ReplaceModel SelectedArrayIndirectModel
        {
            get => _selectedArrayIndirectModel;
            set
            {
                _selectedArrayIndirectModel = value;
                OnPropertyChanged(nameof(SelectedArrayIndirectModel));
            }
        }

        public bool IsEmptyData
        {
            get => _isEmptyData;
            set => SetProperty(ref _isEmptyData, value);
        }

        public bool IsSearchComplete
        {
            get => _isSearchComplete;
            set => SetProperty(ref _isSearchComplete, value);
        }

        public int FoundItems
        {
            get => _foundItems;
            set => SetProperty(ref _foundItems, value);
        }

        private bool _isSearchInProgress;
        public bool IsSearchInProgress
        {
            get => _isSearchInProgress;
            set => SetProperty(ref _isSearchInProgress, value);
        }

        /// <summary>
        /// The view supplies the range collection. The change handler moves from the old instance
        /// to the new one so that only the current collection drives OnSelectionChanged. The code
        /// assumes a non-null value.
        /// </summary>
        public RangeCollection SelectedRanges
        {
            get => _selectedRanges;
            set
            {
                if (_selectedRanges == value)
                {
                    return;
                }

                if (_selectedRanges != null)
                {
                    _selectedRanges.RangeChanged -= SelectedRangesChanged;
                }

                _selectedRanges = value;
                _selectedRanges.RangeChanged += SelectedRangesChanged;
            }
        }

        /// <summary>
        /// Packs operator and level with a '?' separator, for example "&gt;=" and 3 give "&gt;=?3".
        /// A null operator gives "?0", which splits into an empty operator and 0.
        /// </summary>
        public string SecurityLevelSearchText => FormattableString.Invariant($"{SelectedSecurityLevelExpression}?{SelectedSecurityLevelOperator}");

        public int SelectedSecurityLevelOperator
        {
            get => _selectedSecurityLevelOperator;
            set => SetProperty(ref _selectedSecurityLevelOperator, value);
        }

        public string SelectedSecurityLevelExpression
        {
            get => _selectedExpression;
            set => SetProperty(ref _selectedExpression, value);
        }

        /// <summary>
        /// Chooses which search form the view shows. It is set by UpdateSelectedTemplateType.
        /// </summary>
        public SearchTemplateType TemplateType { get; set; }

        public Guid? LastSelectedScreenId
        {
            get => _lastScreenUniqueId;
            set => SetProperty(ref _lastScreenUniqueId, value);
        }
        #endregion

        #region Overrided Methods

        /// <summary>
        /// Filters are cleared before the base refresh. Cached texts are then re-announced,
        /// ReplaceAll entries re-localize their own label, and every loaded result gets its target
        /// type display name recomputed for the new language.
        /// </summary>
        public override void OnApplicationLanguageChanged()
        {
            ClearAllFilters?.Invoke(this, EventArgs.Empty);
            base.OnApplicationLanguageChanged();
            OnPropertyChanged(nameof(Found));
            OnPropertyChanged(nameof(Replaced));
            OnPropertyChanged(nameof(Items));
            OnPropertyChanged(nameof(ReplaceToolTip));

            foreach (var replaceModel in ArrayIndirectList)
            {
                if (replaceModel is ReplaceAll replaceAll)
                {
                    replaceAll.OnApplicaionLanguageChanged();
                }
            }

            SearchItems?.Messages?.ForEach(SetTargetTypeDisplayName);
        }

        /// <summary>
        /// Forgetting _searchedType keeps Replace disabled for any results shown again after
        /// reopening, until a new search runs.
        /// </summary>
        protected override void OnClose(object context)
        {
            _searchedType = null;
            SearchItems?.Clear();
            base.OnClose(context);
        }
        #endregion

        /// <summary>
        /// Non-binding markers (direct text, security level, converter) report Unknown.
        /// </summary>
        public BindingType SelectedBindingType
        {
            get
            {
                if (SelectedSourceType is BindingMarkerItem bindingItem)
                {
                    return bindingItem.BindingType;
                }

                return BindingType.Unknown;
            }
        }

        /// <summary>
        /// A new single-entry collection is built on every read, holding the binding type of the
        /// current source.
        /// </summary>
        public BindingTypeCollection SupportedBindingTypes
        {
            get
            {
                BindingTypeCollection bindingTypes = new BindingTypeCollection();
                bindingTypes.Add(SelectedBindingType);

                return bindingTypes;
            }
        }

        /// <summary>
        /// Target type name that marks a text-script editor block, compared ignoring case.
        /// </summary>
        private static readonly string Block = ObjectType.Block.ToString();
        /// <summary>
        /// Source type passed to the text editor for non-binding results.
        /// </summary>
        private static readonly string DirectText = "DirectText";

        /// <summary>
        /// Does nothing for a null item or when no navigation target can be built, for example a
        /// text-script block with no usable source type.
        /// </summary>
        private void OnGoToSource(IReferenceItem selectedReferenceItem)
        {
            if (selectedReferenceItem == null)
            {
                return;
            }

            var objectInfo = PrepareReferenceItemToObjectInfo(selectedReferenceItem);
            if (objectInfo == null)
            {
                return;
            }

            _jumpToObjectNavigationManager?.NavigateToObject(objectInfo);
        }

        /// <summary>
        /// In text-script mode, block hits open the text editor. Every other hit is parsed into
        /// ObjectType with Enum.Parse, which is case-sensitive and throws for names that are not
        /// members. The first parent id goes into the constructor, and the whole parent chain is
        /// appended afterwards.
        /// </summary>
        private NavigationObjectIdentifier PrepareReferenceItemToObjectInfo(IReferenceItem selectedReferenceItem)
        {
            if (ScriptModeConfiguration.IsTextScriptMode
                && selectedReferenceItem.TargetType.Equals(Block, StringComparison.OrdinalIgnoreCase))
            {
                return GetTextEditorObjectIdentifier(selectedReferenceItem);
            }

            var targetType = (ObjectType)Enum.Parse(typeof(ObjectType), selectedReferenceItem.TargetType);
            var targetSubType = selectedReferenceItem.TargetSubType;
            var targetId = selectedReferenceItem.TargetId;
            var parentId = selectedReferenceItem.ParentIds?.FirstOrDefault();
            var objectInfo = new NavigationObjectIdentifier(targetType, targetSubType, targetId, parentId,
                selectedReferenceItem.TargetPropertyName);

            if (selectedReferenceItem.ParentIds != null)
            {
                objectInfo.ParentIds.AddRange(selectedReferenceItem.ParentIds);
            }

            return objectInfo;
        }

        /// <summary>
        /// Gathers every block result in the same screen (matched on the first parent id) with its
        /// source path, so the editor can work with all matching blocks in that screen. Bindings
        /// take the source type from their first binding source entry, and non-binding items use
        /// DirectText. Any other item, a binding with no sources, an empty source type or no
        /// matching blocks gives null.
        /// </summary>
        private TextEditorObjectIdentifier GetTextEditorObjectIdentifier(IReferenceItem selectedReferenceItem)
        {
            var screenId = selectedReferenceItem.ParentIds.First();
            var blockIdsWithSelectedSourcePathInScreen =
                SearchItems.Messages.Where(referenceItem => referenceItem.TargetType.Equals(Block, StringComparison.OrdinalIgnoreCase))
                    .Where(referenceItem => screenId == referenceItem.ParentIds.First())
                    .Select(referenceItem => new BlockIdAndSourcePathInfo(referenceItem.TargetId, referenceItem.SourcePath))
                    .ToList();

            if (blockIdsWithSelectedSourcePathInScreen.Count == 0)
            {
                return null;
            }

            string selectedSourceType;
            switch (selectedReferenceItem)
            {
                case BindingReferenceItem { } bindingItem when bindingItem.BindingSourceInfo.Any():
                    selectedSourceType = bindingItem.BindingSourceInfo.First().Item2;
                    break;
                case NonBindingReferenceItem:
                    selectedSourceType = DirectText;
                    break;
                default:
                    return null;
            }

            if (string.IsNullOrEmpty(selectedSourceType))
            {
                return null;
            }

            var objectToNavigate = new TextEditorObjectIdentifier(ObjectType.Block, null,
                                    selectedReferenceItem.TargetId,
                                    selectedReferenceItem.ParentIds.FirstOrDefault(),
                                    selectedReferenceItem.TargetPropertyName)
            {
                SearchInfo = new EditorSearchInfo
                {
                    SearchBlockIdsWithSelectedSourcePathInScreen = blockIdsWithSelectedSourcePathInScreen,
                    SourceType = selectedSourceType,
                    SelectedSourcePath = selectedReferenceItem.SourcePath,
                }
            };

            if (selectedReferenceItem.ParentIds != null)
            {
                objectToNavigate.ParentIds.AddRange(selectedReferenceItem.ParentIds);
            }

            return objectToNavigate;
        }

        /// <summary>
        /// Non-binding types are applied at once. Binding types need a confirmed selector dialog,
        /// and a cancelled dialog keeps the previous type. The type is assigned before the dialog
        /// values because its setter clears SearchText and _previousDialogResult.
        /// </summary>
        private async void OnSourceTypeSelection(MarkerItem selectedMarkerItem)
        {
            if (!(selectedMarkerItem is BindingMarkerItem bindingMarkerItem))
            {
                SelectedSourceType = selectedMarkerItem;
                return;
            }

            var result = await ShowSelectorDialogAsync(bindingMarkerItem, replace: false);
            if (result is not { DialogResult: true })
            {
                return;
            }

            SelectedSourceType = selectedMarkerItem;
            var primaryBindingValue = result.BindingValue.BindingText;
            SearchText = primaryBindingValue;
            LastSelectedScreenId = result.ScreenUniqueId;
            _previousDialogResult = result;
        }

        /// <summary>
        /// Only binding source types use a selector for the replacement. A confirmed dialog fills
        /// ReplaceText, which rebuilds the array-indirect options.
        /// </summary>
        private async void OnShowReplaceBindingSelector()
        {
            if (!(SelectedSourceType is BindingMarkerItem bindingMarkerItem))
            {
                return;
            }

            var result = await ShowSelectorDialogAsync(bindingMarkerItem, replace: true);
            if (result is not { DialogResult: true })
            {
                return;
            }

            ReplaceText = result.BindingValue.BindingText;
            LastSelectedScreenId = result.ScreenUniqueId;
        }

        /// <summary>
        /// The Add option is shown only when choosing a replacement. With a previous result,
        /// non-empty current text is written into that stored result, and pre-fill happens only
        /// when its binding type matches. Without one, empty text opens a blank dialog, and
        /// otherwise the binding service resolves the text into an initial source.
        /// </summary>
        private async Task<BindingDialogResult> ShowSelectorDialogAsync(BindingMarkerItem bindingMarkerItem, bool replace)
        {
            var bindingOptions = new BindingSelectorDialogOptions(bindingMarkerItem.BindingType, StoreInfo)
            {
                ShowAddOption = replace,
                ShowConverter = false,
                ShowBindingMode = false,
                ShowCrossReferenceSelector = true
            };

            string searchedText = replace ? _replaceText : _searchText;
            if (_previousDialogResult != null)
            {
                if (!string.IsNullOrEmpty(searchedText))
                {
                    // This writes into the stored result object itself, so the typed text persists
                    // in it for later dialogs.
                    _previousDialogResult.BindingValue.BindingText = searchedText;
                }

                if (_previousDialogResult.BindingValue.BindingType == bindingMarkerItem.BindingType)
                {
                    bindingOptions.InitialBindingValue = _previousDialogResult.BindingValue;
                    bindingOptions.InitialBindingSource = await GetInitialBindingSourceAsync(bindingMarkerItem);
                    bindingOptions.ScreenOrContentId = _previousDialogResult.ScreenOrContentId;
                    bindingOptions.SelectedScreenOption = _previousDialogResult.SelectedScreenOption;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(searchedText))
                {
                    return _bindingSelectorDialogManager.ShowDialog(bindingOptions);
                }

                bindingOptions.InitialBindingSource = await _bindingService
                    .GetPrimaryBindingSourceAsync(bindingMarkerItem.BindingType, searchedText);
            }

            return _bindingSelectorDialogManager.ShowDialog(bindingOptions);
        }

        /// <summary>
        /// Graphic-object and list bindings depend on their screen. When that screen or content no
        /// longer exists, null is returned and the dialog opens without an initial source.
        /// </summary>
        private async Task<BindingSource> GetInitialBindingSourceAsync(BindingMarkerItem bindingMarkerItem)
        {
            BindingType bindingType = bindingMarkerItem.BindingType;
            if ((bindingType == BindingType.GraphicObject || bindingType == BindingType.List)
                && !IsScreenAvailable(_previousDialogResult.ScreenOrContentId, _previousDialogResult.SelectedScreenOption))
            {
                return null;
            }

            return await _bindingService.GetPrimaryBindingSourceAsync(_previousDialogResult.BindingValue.BindingType,
                _previousDialogResult.BindingValue.BindingText, _previousDialogResult.ScreenUniqueId);
        }

        /// <summary>
        /// The option string chooses the navigation folder to look in. Any option other than
        /// ScreenId or ContentId counts as available.
        /// </summary>
        private bool IsScreenAvailable(int screenOrContentId, string selectedScreenOption)
        {
            bool IsScreenExist(NavigationRootFolderType folderType)
            {
                var objInfo = _screenDesignService.GetNavigationObjectByIds(new[] { screenOrContentId }, folderType);
                return objInfo.ContainsKey(screenOrContentId);
            }

            return selectedScreenOption switch
            {
                CrossReferenceViewModel.ScreenId => IsScreenExist(NavigationRootFolderType.Screen),
                CrossReferenceViewModel.ContentId => IsScreenExist(NavigationRootFolderType.Content),
                _ => true
            };
        }

        #region Helper Methods

        /// <summary>
        /// Option values that QuickReferenceSearch writes into a dialog result and
        /// IsScreenAvailable matches on.
        /// </summary>
        private const string ContentId = "ContentId";
        private const string ScreenId = "ScreenId";

        /// <summary>
        /// Called after a checkbox toggle, with the item already holding its new state. Checking a
        /// child also checks its parent. Select-all then becomes the toggled value when every
        /// top-level item shares it, and null otherwise. For example, with two of three checked,
        /// checking the third gives 3 == 3 and sets it to true.
        /// </summary>
        private void ScopeTypeSelected(ScopeTypeItem selectedScopeItem)
        {
            if (selectedScopeItem.SelectedScopeType)
            {
                if (selectedScopeItem.ParentScope != null)
                {
                    selectedScopeItem.ParentScope.SelectedScopeType = true;
                }
            }
            else
            {
                // Only an interim value; the assignment below always overwrites it.
                SelectAllSelected = null;
            }

            SelectAllSelected = ScopeTypeItems.Count != GetSelectedUnselectedScopeItems(selectedScopeItem.SelectedScopeType)
                ? null
                : selectedScopeItem.SelectedScopeType;

            SelectChildScopes(selectedScopeItem);
        }

        private int GetSelectedUnselectedScopeItems(bool value)
        {
            return ScopeTypeItems.Count(scopeTypeItem => scopeTypeItem.SelectedScopeType == value);
        }

        /// <summary>
        /// For each checked top-level scope, items with children contribute one parameter per
        /// checked child, carrying that child's SelectedId. Items without children contribute one
        /// parameter from their own name with TargetId 0. Names that do not parse as TargetScope
        /// are dropped, and nothing checked gives an empty list.
        /// </summary>
        private IList<ScopeParameterItem> GetSelectedScopeTypes()
        {
            var scopeItems = new List<ScopeParameterItem>();
            foreach (var scopeTypeItem in ScopeTypeItems)
            {
                if (scopeTypeItem.SelectedScopeType)
                {
                    if (scopeTypeItem.ChildScopes != null && scopeTypeItem.ChildScopes.Any())
                    {
                        scopeItems.AddRange(scopeTypeItem.ChildScopes.Where(childScope => childScope.SelectedScopeType)
                                                        .Select(childScope => GetScopeParameterItem(childScope.Name, childScope.SelectedId))
                                                        .Where(scopeParameter => scopeParameter != null));
                    }
                    else
                    {
                        var scope = GetScopeParameterItem(scopeTypeItem.Name);
                        if (scope != null)
                        {
                            scopeItems.Add(scope);
                        }
                    }
                }
            }

            return scopeItems;
        }

        /// <summary>
        /// Returns null when the name is not a TargetScope member, which callers filter out.
        /// </summary>
        private static ScopeParameterItem GetScopeParameterItem(string scopeItem, int selectedId = 0)
        {
            ScopeParameterItem scopeParameter = null;
            if (Enum.TryParse(scopeItem, out TargetScope targetScope))
            {
                scopeParameter = new ScopeParameterItem
                {
                    TargetScope = targetScope,
                    TargetId = selectedId
                };
            }

            return scopeParameter;
        }

        /// <summary>
        /// Names defined in NonBindingSourceType go to the non-binding builder, and the converter
        /// type gets a converter request. All other types get a binding request. Full replace is
        /// used when undoing, when ReplaceAll is the chosen array-indirect option, or when the
        /// binding type does not support indirect replace. Partial replace otherwise also sends the
        /// searched binding type.
        /// </summary>
        private ReplaceInfoBase GetReplaceInfo(IList<IReferenceItem> toBeReplacedReferences, string replaceText, bool isUndo = false)
        {
            if (Enum.IsDefined(typeof(NonBindingSourceType), SelectedSourceType.Name))
            {
                return GetNonBindingReplaceInfo(toBeReplacedReferences, replaceText);
            }

            // Only binding results carry a binding id; other reference items are skipped here.
            ICollection<Guid> bindingIds = new List<Guid>();
            foreach (var referenceItem in toBeReplacedReferences)
            {
                if (referenceItem is BindingReferenceItem bindingReferenceItem)
                {
                    bindingIds.Add(bindingReferenceItem.BindingId);
                }
            }

            if (SelectedSourceType.Name == NonBindingType.Converter.ToString())
            {
                var replaceInfo = new BindingConverterReplaceInfo
                {
                    ReplaceText = replaceText,
                    BindingIds = bindingIds,
                    StoreInfo = StoreInfo,
                    TargetInfo = toBeReplacedReferences.OfType<BindingReferenceItem>().ToList(),
                };

                return replaceInfo;
            }

            var replaceInfoEx = new BindingReplaceInfo
            {
                ReplaceText = replaceText,
                BindingIds = bindingIds,
                ReplaceOption = isUndo 
                                || (IsArrayIndirect && SelectedArrayIndirectModel is ReplaceAll) 
                                || !IsIndirectBindingSupported()
                    ? ReplaceOption.FullReplace
                    : ReplaceOption.Partial,
                ObjectNameToReplace = IsArrayIndirect && !isUndo ? SelectedArrayIndirectModel.DisplayText : null,
                StoreInfo = StoreInfo,
                TargetInfo = toBeReplacedReferences.OfType<BindingReferenceItem>().ToList(),
            };

            if (replaceInfoEx.ReplaceOption == ReplaceOption.Partial)
            {
                replaceInfoEx.SearchedObjectType = SelectedBindingType;
            }

            return replaceInfoEx;
        }

        /// <summary>
        /// These binding types always get a full replace instead of a partial one.
        /// </summary>
        private bool IsIndirectBindingSupported()
        {            
            switch (SelectedBindingType)
            {
                case BindingType.QueryListEntry:
                case BindingType.QueryListField:
                case BindingType.Table:
                case BindingType.Array:
                case BindingType.TableColumn:
                case BindingType.Qrcode:
                    return false;
                default:
                    return true;
            }
        }       

        /// <summary>
        /// Mirrors GetReplaceInfo's three branches. The final branch casts to BindingMarkerItem, so
        /// every marker that is neither non-binding nor the converter must be a binding marker.
        /// </summary>
        private SearchInfoBase GetSearchInfo()
        {
            if (Enum.IsDefined(typeof(NonBindingSourceType), SelectedSourceType.Name))
            {
                return GetNonBindingSearchInfo();
            }

            var searchText = SearchText;
            if (SelectedSourceType.Name == NonBindingType.Converter.ToString())
            {
                var searchInfo = new BindingConverterSearchInfo
                {
                    SearchText = searchText,
                    ScopeParameters = GetSelectedScopeTypes(),
                    StoreInfo = StoreInfo,
                    IsCaseSensitive = IsCaseSensitive,
                };

                return searchInfo;
            }

            var searchInfoEx = new BindingSearchInfo
            {
                BindingType = ((BindingMarkerItem)SelectedSourceType).BindingType,
                SearchText = searchText,
                ScopeParameters = GetSelectedScopeTypes(),
                StoreInfo = StoreInfo,
                IsCaseSensitive = IsCaseSensitive,
            };

            return searchInfoEx;
        }

        /// <summary>
        /// Direct text sends the plain search text. Any other non-binding name is treated as a
        /// security level. For example, "&gt;=?3" splits into "&gt;=" and "3", giving
        /// SecurityLevelData("&gt;=", 3).
        /// </summary>
        private SearchInfoBase GetNonBindingSearchInfo()
        {
            if (SelectedSourceType.Name.Equals(nameof(NonBindingSourceType.DirectText), StringComparison.InvariantCulture))
            {
                var searchInfo = new NonBindingSearchInfo();
                searchInfo.StoreInfo = StoreInfo;
                searchInfo.SearchType = NonBindingSourceType.DirectText;
                searchInfo.SearchText = SearchText;
                searchInfo.ScopeParameters = GetSelectedScopeTypes();
                searchInfo.IsCaseSensitive = IsCaseSensitive;

                return searchInfo;
            }

            var securityLevels = SecurityLevelSearchText.Split('?');
            if (securityLevels.Length != StringLength)
            {
                throw Exceptions.InvalidFormat("Search text is not in the valid format");
            }

            var expression = securityLevels[0];
            // Convert.ToInt32 throws on a non-numeric part; an empty part yields a format error.
            var value = Convert.ToInt32(securityLevels[1], CultureInfo.InvariantCulture);

            var searchInfoEx = new NonBindingSearchInfo();
            searchInfoEx.StoreInfo = StoreInfo;
            searchInfoEx.SearchType = NonBindingSourceType.SecurityLevel;
            searchInfoEx.SecurityLevelData = new SecurityLevelData(expression, value);
            searchInfoEx.ScopeParameters = GetSelectedScopeTypes();
            searchInfoEx.IsCaseSensitive = IsCaseSensitive;

            return searchInfoEx;
        }

        /// <summary>
        /// For security levels, empty replacement text falls back to ReplaceSecurityLevel, so a
        /// level of 5 is sent as "5". Undo passes the stored source path, which is then used
        /// instead.
        /// </summary>
        private ReplaceInfoBase GetNonBindingReplaceInfo(IList<IReferenceItem> toBeReplacedReferences, string replaceText)
        {
            if (SelectedSourceType.Name.Equals(nameof(NonBindingSourceType.DirectText), StringComparison.Ordinal))
            {
                var replaceInfo = new NonBindingReplaceInfo();
                replaceInfo.SourceType = NonBindingSourceType.DirectText;
                // For undo, only the items of one group, whose original text is this group's
                // restore text, are sent. Each group then restores its own value.
                replaceInfo.TargetInfo = toBeReplacedReferences.OfType<NonBindingReferenceItem>().ToList();
                replaceInfo.ReplaceText = replaceText;
                replaceInfo.StoreInfo = StoreInfo;

                return replaceInfo;
            }

            var replaceInfoEx = new NonBindingReplaceInfo();
            replaceInfoEx.SourceType = NonBindingSourceType.SecurityLevel;
            replaceInfoEx.TargetInfo = toBeReplacedReferences.OfType<NonBindingReferenceItem>().ToList();
            replaceInfoEx.ReplaceText = string.IsNullOrEmpty(replaceText) 
                ? ReplaceSecurityLevel.ToString(CultureInfo.InvariantCulture)
                : replaceText;
            replaceInfoEx.StoreInfo = StoreInfo;

            return replaceInfoEx;
        }

        private void SelectedRangesChanged(object sender, EventArgs e)
        {
            OnSelectionChanged(SelectedRanges);
        }

        /// <summary>
        /// Ranges hold inclusive indexes into the default collection view, so they follow the
        /// view's sorted and filtered order, not Messages order. For example, a range 2..4 adds
        /// three items. The list is refilled in place, then the array-indirect options and replace
        /// state are recomputed and the change is announced by hand.
        /// </summary>
        private void OnSelectionChanged(RangeCollection selectedRanges)
        {
            var listCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(SearchItems.Messages);
            var items = listCollectionView?.OfType<IReferenceItem>().ToList();
            if (items == null || !items.Any())
            {
                return;
            }

            _selectedReferenceItems.Clear();
            foreach (var range in selectedRanges)
            {
                for (int i = range.StartIndex; i <= range.EndIndex; i++)
                {
                    _selectedReferenceItems.Add(items[i]);
                }
            }

            PopulateArrayIndirectList();
            UpdateCanReplace();
            OnPropertyChanged(nameof(SelectedReferenceItems));
        }

        /// <summary>
        /// An array-indirect replacement text (outside Array bindings) reduces the options to a
        /// single full-replace entry, or to none for graphic objects. Otherwise options come from
        /// selected bindings with more than one source. Full replace leads the list only if every
        /// such item's object type matches the selected binding type, and never for graphic
        /// objects; if not, the first variable is preselected.
        /// </summary>
        private void PopulateArrayIndirectList()
        {
            bool isGraphicObjectReplace = SelectedBindingType == BindingType.GraphicObject;
            bool isArrayReplace = SelectedBindingType == BindingType.Array;
            if (!string.IsNullOrEmpty(ReplaceText) && BindingHelper.IsArrayIndirect(ReplaceText) && !isArrayReplace)
            {
                _arrayIndirectList.Clear();
                if (!isGraphicObjectReplace)
                {
                    var replaceAllContext = new ReplaceAll(CrossReferenceLocalizationKeys.FullReplace);
                    ArrayIndirectSelected(replaceAllContext);
                    _arrayIndirectList.Add(replaceAllContext);
                }
            }
            else
            {
                // With nothing selected, the previous options and IsArrayIndirect are left as they
                // are.
                if (!(_selectedReferenceItems?.Count > 0))
                {
                    return;
                }

                _arrayIndirectList.Clear();
                // Once one item fails the check, later items are not tested again.
                bool canShowFullReplace = !isGraphicObjectReplace;
                foreach (var item in _selectedReferenceItems)
                {
                    if (item is BindingReferenceItem bindingReferenceItem
                        && bindingReferenceItem.BindingSourceInfo.Count > 1)
                    {
                        PopulateArrayIndirectListFromVariables(bindingReferenceItem, isGraphicObjectReplace);

                        if (canShowFullReplace)
                        {
                            canShowFullReplace = CanShowFullReplace(bindingReferenceItem);
                        }
                    }
                }

                if (_arrayIndirectList.Any())
                {
                    if (canShowFullReplace)
                    {
                        var replaceAllContext = new ReplaceAll(CrossReferenceLocalizationKeys.FullReplace);
                        ArrayIndirectSelected(replaceAllContext);
                        _arrayIndirectList.Insert(0, replaceAllContext);
                    }
                    else
                    {
                        ArrayIndirectSelected(_arrayIndirectList[0]);
                    }
                }
            }

            // Distinct drops repeated references. The setter then swaps in this copy and
            // recomputes IsArrayIndirect.
            ArrayIndirectList = _arrayIndirectList.Distinct().ToList();
        }
        
        /// <summary>
        /// Compares the item's object type name with the selected binding type's name as exact
        /// strings.
        /// </summary>
        private bool CanShowFullReplace(BindingReferenceItem bindingReferenceItem)
        {
            return bindingReferenceItem.BindingObjectType == SelectedBindingType.ToString();
        }

        /// <summary>
        /// Items whose object type is GraphicObject or XValueBinding keep only some sources. For a
        /// graphic-object replace, the source type must be in the allowed set; otherwise it must
        /// equal the selected binding type, ignoring case. Other object types use all sources. Each
        /// variable name is added once, matched by Name.
        /// </summary>
        private void PopulateArrayIndirectListFromVariables(BindingReferenceItem bindingReferenceItem, bool isGraphicObjectReplace)
        {
            foreach (var item in bindingReferenceItem.BindingSourceInfo)
            {
                var (expressionString, sourceType) = item;
                if ((bindingReferenceItem.BindingObjectType == ObjectType.GraphicObject.ToString()
                     || bindingReferenceItem.BindingObjectType == ObjectType.XValueBinding.ToString()))
                {
                    if (isGraphicObjectReplace
                        && !GraphicObjectArrayIndirectObjectTypes.Contains(sourceType))
                    {
                        continue;
                    }

                    if (!isGraphicObjectReplace
                        && !string.Equals(SelectedBindingType.ToString(), sourceType, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                }

                var arrayIndirectList = GetArrayIndirectReplaceItems(expressionString);

                foreach (var varName in arrayIndirectList)
                {
                    if (_arrayIndirectList != null
                        && _arrayIndirectList.All(arr => arr.Name != varName))
                    {
                        _arrayIndirectList.Add(new ArrayIndirectModel(varName));
                    }
                }
            }
        }

        /// <summary>
        /// arraydata[idx].indirect.indirect.a[b.c] -> [ arraydata, indirect, indirect, a ]
        /// </summary>
        private static IEnumerable<string> GetArrayIndirectReplaceItems(string data)
        {
            // Splits on every dot, including dots inside brackets, then cuts each piece at its
            // first '[' when that bracket is past position 0. For example, "x[i].y" gives "x" and
            // "y". A piece that starts with '[' or has none is kept whole.
            return data.Split('.')
                .Select(expression => new { expression, firstIndex = expression.IndexOf('[') })
                .Select(c => c.firstIndex > 0 ? c.expression.Remove(c.firstIndex) : c.expression);
        }

        /// <summary>
        /// Warns that results may be stale only when results exist, the current source type is the
        /// Array binding type and the change came from a language-table selection. The dialog is
        /// queued on the UI dispatcher.
        /// </summary>
        private void OnLanguageTableChanged(SelectedLanguageChangedArgs e)
        {
            if (SearchItems == null || !SearchItems.Messages.Any())
            {
                return;
            }

            if (SelectedSourceType.Name != BindingType.Array.ToString() || !e.IsInvokedByLanguageTableSelection)
            {
                return;
            }

            var title = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.CrossReference.Localization",
                "TAB_CROSSREFERENCE_TITLE");
            var message = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.CrossReference.Localization",
                "SEARCH_RESULT_NOT_UPTODATE");

            Application.Current.Dispatcher.InvokeAsync(() => _messageDialogService.ShowMessageDialog
            (new MessageDialogInfo
            {
                Caption = message,
                Title = title,
                Image = MessageDialogImage.Question,
                DialogButtons = MessageDialogButtonGroup.OK,
                DefaultButton = MessageDialogResult.OK
            }));
        }

        private void ArrayIndirectSelected(ReplaceModel selectedModel)
        {
            SelectedArrayIndirectModel = selectedModel;
        }

        /// <summary>
        /// Ignored while a search runs or results are still queued. Otherwise it activates the pane
        /// and selects the type whose name matches the event; no match keeps the current type. For
        /// sources other than AL, a dialog result is built after the type is set, because the type
        /// setter clears _previousDialogResult. This lets the next selector open pre-filled.
        /// </summary>
        private async void QuickReferenceSearch(QuickReferenceSearchEventArgs e)
        {
            if (IsSearchInProgress || SearchItems.HasPendingMessages)
            {
                return;
            }

            IsSelected = true;
            IsActive = true;
            SelectedSourceType = SupportedSourceTypes.FirstOrDefault(x => x.Name == e.QuickReferenceSearchSourceType.ToString());
            SearchText = e.SearchText;
            ReplaceText = string.Empty;
            if (e.QuickReferenceSearchSourceType != QuickReferenceSearchSourceType.AL)
            {
                _previousDialogResult = new BindingDialogResult(CreateQuickSearchBinding(e))
                {
                    ScreenOrContentId = e.ScreenOrContentId,
                    SelectedScreenOption = e.IsContent ? ContentId : ScreenId,
                    ScreenUniqueId = e.ScreenUniqueId
                };

                LastSelectedScreenId = e.ScreenUniqueId;
            }

            await Search();
        }

        /// <summary>
        /// VL, XG and BL map to Value, GraphicObject and List bindings; every other source maps to
        /// Unknown.
        /// </summary>
        private static BindingValue CreateQuickSearchBinding(QuickReferenceSearchEventArgs e)
        {
            BindingType bindingType;
            switch (e.QuickReferenceSearchSourceType)
            {
                case QuickReferenceSearchSourceType.VL:
                    bindingType = BindingType.Value;
                    break;
                case QuickReferenceSearchSourceType.XG:
                    bindingType = BindingType.GraphicObject;
                    break;
                case QuickReferenceSearchSourceType.BL:
                    bindingType = BindingType.List;
                    break;
                default:
                    bindingType = BindingType.Unknown;
                    break;
            }

            return new BindingValue(bindingType, e.SearchText, BindingMode.View, null, null, null,
                false);
        }

        /// <summary>
        /// Handles a request to cancel a running search. The backing field is cleared directly,
        /// raising no notification, while the user is asked. Yes cancels the token and allows the
        /// request. No restores the flag only if a search still owns a token source, since the
        /// search may have ended while the dialog was open. With no search running, the request is
        /// always allowed.
        /// </summary>
        private void BlockSearch(CancelSearchEventArgs e)
        {
            if (IsSearchInProgress)
            {
                _isSearchInProgress = false;
                var title = LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.CrossReference.Localization",
                    "TAB_CROSSREFERENCE_TITLE");
                var message = LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.CrossReference.Localization",
                    "SEARCH_INPROGRESS_MESSAGE");
                var result = _messageDialogService.ShowMessageDialog(new MessageDialogInfo
                {
                    Caption = message,
                    Title = title,
                    Image = MessageDialogImage.Stop,
                    DialogButtons = MessageDialogButtonGroup.NoAndYes,
                    DefaultButton = MessageDialogResult.Yes
                });
                if (result == MessageDialogResult.Yes)
                {
                    CancelSearch();
                    e.CanCancelSearch = true;
                }
                else
                {
                    _isSearchInProgress = _cancelSearchTokenSource != null;
                    e.CanCancelSearch = false;
                }
            }
            else
            {
                e.CanCancelSearch = true;
            }
        }

        /// <summary>
        /// Does nothing when no search is running.
        /// </summary>
        private void CancelSearch()
        {
            _cancelSearchTokenSource?.Cancel();
        }

        /// <summary>
        /// Skipped while a search runs or earlier results are still queued. The token source is
        /// published through a field so CancelSearch can reach it, and it is disposed when the
        /// method ends. Cancellation is swallowed. Other exceptions propagate, but only after the
        /// finally block has restored the pane state.
        /// </summary>
        private async Task Search()
        {
            if (IsSearchInProgress || SearchItems.HasPendingMessages)
            {
                return;
            }

            using var cancelSearchTokenSource = new CancellationTokenSource();
            try
            {
                _cancelSearchTokenSource = cancelSearchTokenSource;
                ResetDataBeforeSearch();
                
                StartCircularProgressBar();
                _searchedType = SelectedSourceType;
                await SearchAsync(cancelSearchTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // Nothing to do if cancelled
            }
            finally
            {
                // Cleared before disposal, so a later CancelSearch cannot reach a disposed source.
                _cancelSearchTokenSource = null;
                StopCircularProgressBar();
                IsSearchComplete = true;
                IsSearchInProgress = false;
                SearchCompleted?.Invoke(this, EventArgs.Empty);
                // SearchAsync increments the backing field with Interlocked, bypassing
                // SetProperty, so the final count is announced here.
                OnPropertyChanged(nameof(FoundItems));
                IsEmptyData = FoundItems == 0;
            }
        }

        /// <summary>
        /// Runs on the thread pool, so GetSearchInfo reads view-model state off the UI thread. Each
        /// streamed item gets its display name before it is queued. Cancellation is checked after
        /// each item arrives, so a cancelled search adds no further results.
        /// </summary>
        private Task SearchAsync(CancellationToken cancellationToken)
        {
            return Task.Run(async () =>
            {
                var searchInfo = GetSearchInfo();           
                await foreach (var searchedItem in _crossReferenceService.SearchAsync(searchInfo, cancellationToken))
                {
                    SetTargetTypeDisplayName(searchedItem);
                    cancellationToken.ThrowIfCancellationRequested();
                    SearchItems.Add(searchedItem);
                    Interlocked.Increment(ref _foundItems);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// In text-script mode, block hits show the localized editor label. Every other hit shows
        /// its localized object type.
        /// </summary>
        private static void SetTargetTypeDisplayName(IReferenceItem referenceItem)
        {
            referenceItem.TargetTypeDisplayName = ScriptModeConfiguration.IsTextScriptMode
                && referenceItem.TargetType.Equals(Block, StringComparison.OrdinalIgnoreCase)
                    ? LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                        "EDITOR")
                    : LocalizationTextProvider.Default.GetLocalizedObjectType(referenceItem.TargetType);
        }

        /// <summary>
        /// The in-progress flag drives the pane's circular indicator and also guards Search and
        /// QuickReferenceSearch against overlap.
        /// </summary>
        private void StartCircularProgressBar()
        {
            IsSearchInProgress = true;
        }

        private void StopCircularProgressBar()
        {
            IsSearchInProgress = false;
        }

        /// <summary>
        /// Unlike the circular indicator, these start the application-wide progress through the
        /// progress service.
        /// </summary>
        private void StartApplicationProgressBar(string titleKey)
        {
            _progressService.StartProgress(GetLocalizedText(titleKey));
        }

        private void StartApplicationProgressBar(string titleKey, string messageKey)
        {
            _progressService.StartProgress(GetLocalizedText(titleKey), GetLocalizedText(messageKey));
        }

        private static string GetLocalizedText(string key)
        {
            return LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.CrossReference.Localization", key);
        }
        
        /// <summary>
        /// Clears results, selection and completion flags before a new search. Both shared lists
        /// are emptied in place, so the selected-items change is announced by hand. Replace is
        /// disabled until a new selection arrives.
        /// </summary>
        private void ResetDataBeforeSearch()
        {
            SearchItems?.Clear();
            SelectedRanges?.Clear();
            IsEmptyData = false;
            FoundItems = 0;
            IsReplaceComplete = false;
            CanUndo = false;
            IsSearchComplete = false;
            _arrayIndirectList.Clear();
            _selectedReferenceItems.Clear();
            CanReplace = false;
            OnPropertyChanged(nameof(SelectedReferenceItems));
        }

        /// <summary>
        /// First asks the service which selected items are inconsistent with this replacement; when
        /// any are found, the extra warning text is appended to the message. The circular indicator
        /// stops before the dialog. The dialog only offers OK, so any other result means it was
        /// dismissed. Both progress indicators are ended in the finally block.
        /// </summary>
        private async Task Replace()
        {
            try
            {
                StartCircularProgressBar();
                CanUndo = false;
                IsSearchComplete = false;

                var inconsistentReferences = new List<IReferenceItem>();
                await foreach (var inconsistentReference in _crossReferenceService.GetInconsistentItems(GetReplaceInfo(_selectedReferenceItems, ReplaceText)))
                {
                    inconsistentReferences.Add(inconsistentReference);
                }

                var title = LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.CrossReference.Localization",
                    "TAB_CROSSREFERENCE_TITLE");
                var message = inconsistentReferences.Count > 0
                    ? LocalizationTextProvider.Default.GetLocalizedText(
                        "Bellero.CrossReference.Localization",
                        "CROSSREFERENCE_REPLACE_WARNING_MSG") +
                      LocalizationTextProvider.Default.GetLocalizedText(
                          "Bellero.CrossReference.Localization",
                          "CROSSREFERENCE_INCONSISTENT_REPLACE_MSG")
                    : LocalizationTextProvider.Default.GetLocalizedText(
                        "Bellero.CrossReference.Localization",
                        "CROSSREFERENCE_REPLACE_WARNING_MSG");
                StopCircularProgressBar();
                var result = _messageDialogService.ShowMessageDialog(new MessageDialogInfo
                {
                    Caption = message,
                    Title = title,
                    Image = MessageDialogImage.Question,
                    DialogButtons = MessageDialogButtonGroup.OK,
                    DefaultButton = MessageDialogResult.OK
                });
                if (result != MessageDialogResult.OK)
                {
                    return;
                }

                StartApplicationProgressBar(CrossReferenceLocalizationKeys.ReplaceTooltip, CrossReferenceLocalizationKeys.ReplaceProgressMessage);
                await ReplaceReferences(inconsistentReferences);
            }
            finally
            {
                StopCircularProgressBar();
                _progressService.EndProgress();
            }            
        }

        /// <summary>
        /// When inconsistent items exist, they are removed from the selection and the results, and
        /// only the rest are replaced. Otherwise a snapshot of the selection is used, so later
        /// selection changes do not alter ReplacedItems. Undo is enabled only when something was
        /// replaced. Any exception shows the error dialog and leaves the completion state unset.
        /// </summary>
        private async Task ReplaceReferences(IList<IReferenceItem> inconsistentReferences)
        {
            try
            {
                IList<IReferenceItem> toBeReplacedReferences = inconsistentReferences.Count > 0
                    ? FilterAndClearInconsistentReferences(inconsistentReferences)
                    : _selectedReferenceItems.ToList();

                int replacedItemsCount = 0;
                if (toBeReplacedReferences.Count > 0)
                {
                    replacedItemsCount = await _crossReferenceService.ReplaceAsync(GetReplaceInfo(toBeReplacedReferences, ReplaceText), new ReplaceAdditionalOption { RemoveTextScript = true });
                }

                IsReplaceComplete = true;
                ReplacedItemsCount = replacedItemsCount;
                ReplacedItems = toBeReplacedReferences;

                if (replacedItemsCount > 0)
                {
                    CanUndo = true;
                    RefreshCurrentActiveView();
                }
            }
            catch (Exception)
            {
                var title = LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.CrossReference.Localization",
                    "TAB_CROSSREFERENCE_TITLE");
                var message = LocalizationTextProvider.Default.GetLocalizedText(
                   "Bellero.CrossReference.Localization",
                   "CROSSREFERENCE_REPLACE_ERROR_MSG");
                _messageDialogService.ShowMessageDialog(new MessageDialogInfo
                {
                    Caption = message,
                    Title = title,
                    Image = MessageDialogImage.Error,
                    DialogButtons = MessageDialogButtonGroup.OK,
                    DefaultButton = MessageDialogResult.OK
                });
            }
        }

        /// <summary>
        /// Only a data grid editor is refreshed; other active editors are left as they are.
        /// </summary>
        private static void RefreshCurrentActiveView()
        {
            if (AppContextProvider.CurrentContext.GetActiveLeafEditor() is IDataGridViewModelBase currentDataGridView)
            {
                currentDataGridView.RefreshView();
            }
        }

        /// <summary>
        /// The replacement list is computed before the selection changes. Rows are located by their
        /// index in the collection view. The range handler is detached during removal so
        /// OnSelectionChanged runs once afterwards instead of once per row. That run happens while
        /// the rows are still in Messages, so the remaining range indexes still point at the same
        /// rows; the rows are removed from Messages after it.
        /// </summary>
        private IList<IReferenceItem> FilterAndClearInconsistentReferences(IList<IReferenceItem> inconsistentReferences)
        {
            var inconsistentRefereceTable = new HashSet<IReferenceItem>(inconsistentReferences);

            var toBeReplacedReferences = _selectedReferenceItems.Where(p => !inconsistentRefereceTable.Contains(p)).ToList();

            var browsedItems = ((ListCollectionView)CollectionViewSource.GetDefaultView(SearchItems.Messages))
                .OfType<IReferenceItem>().ToList();

            _selectedRanges.RangeChanged -= SelectedRangesChanged;
            foreach (var element in inconsistentRefereceTable)
            {
                SelectedRanges.Remove(browsedItems.IndexOf(element));
            }
            _selectedRanges.RangeChanged += SelectedRangesChanged;
            OnSelectionChanged(SelectedRanges);

            ((IList<IReferenceItem>)SearchItems.Messages).RemoveAll(p => inconsistentRefereceTable.Contains(p));

            return toBeReplacedReferences;
        }

        /// <summary>
        /// Undo is disabled first so it cannot run twice. Replaced items are grouped by SourcePath,
        /// each group is written back with that path in full-replace mode, and a new search
        /// follows. For example, two items from "x.y" and one from "z" make two calls. If a call
        /// throws, the progress still ends but the search is skipped.
        /// </summary>
        private async Task Undo()
        {
            CanUndo = false;
            StartApplicationProgressBar(CrossReferenceLocalizationKeys.UndoTooltip);

            try
            {
                foreach (var referenceItems in ReplacedItems.GroupBy(r => r.SourcePath))
                {
                    await _crossReferenceService.ReplaceAsync(GetReplaceInfo(referenceItems.ToList(), referenceItems.First().SourcePath, true));
                }

                RefreshCurrentActiveView();
            }
            finally
            {
                _progressService.EndProgress();
            }

            IsReplaceComplete = false;
            IsSearchComplete = false;
            await Search();
        }

        /// <summary>
        /// Replace is enabled only when the results come from the current source type, something is
        /// selected, and there is replacement text or the template is security level. A selected
        /// text-script block disables it and switches to the text-editor tooltip. The tooltip is
        /// re-announced on every path.
        /// </summary>
        private void UpdateCanReplace()
        {
            _replaceToolTipKey = CrossReferenceLocalizationKeys.ReplaceTooltip;
            if (_searchedType == SelectedSourceType
                && _selectedReferenceItems?.Any() == true)
            {
                if (!string.IsNullOrEmpty(_replaceText)
                    || TemplateType == SearchTemplateType.SecurityLevel)
                {
                    if (!IsAnyTextScriptItemSelected())
                    {
                        CanReplace = true;
                    }
                    else
                    {
                        CanReplace = false;
                        _replaceToolTipKey = CrossReferenceLocalizationKeys.TextEditorReplaceTooltipKey;
                    }

                    OnPropertyChanged(nameof(ReplaceToolTip));
                    return;
                }
            }

            CanReplace = false;

            OnPropertyChanged(nameof(ReplaceToolTip));
        }

        /// <summary>
        /// Only relevant in text-script mode, where any selected block result blocks replacing.
        /// </summary>
        private bool IsAnyTextScriptItemSelected()
        {
            return ScriptModeConfiguration.IsTextScriptMode
                && _selectedReferenceItems.Any(x => x.TargetType.Equals(Block, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

    }
}
