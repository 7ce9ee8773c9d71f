/*
 * Backs the feedback zone grid of validation results. It keeps counts of errors, warnings and
 * security warnings, pages rows through a ValidationItemsSourceProvider and navigates to the
 * object behind a chosen validation. Validation-change events are queued on the dispatcher and
 * passed through a delayed invoker; UpdateValidationData then reloads the counts and asks the page
 * source to refresh. Every refresh requested through RequestPageRefresh ends by clearing the
 * selection. Level filters and search text are both applied to the same page source, and both are
 * ignored while all three counts are zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Controls;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using Domain.Core.Common;
using Domain.Core.ValidationSystem;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
using Prism.Commands;
using Bellero.Shared;
using Bellero.ThemesShared.Controls;
using static Bellero.Shared.Exceptions;
using Convert = System.Convert;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public sealed class FeedbackZoneViewModel : ToolViewModelBase, IDataGridViewModelBase
    {
        #region Private Members

        private ValidationItemsSourceProvider pageSource;
        private int errorCount;
        private int warningCount;
        private int securityWarningCount;
        private readonly IValidationDataProviderService service;
        private ValidationModel selectedValidation;

        /// <summary>
        /// Used together with refreshOperation to postpone count updates after a validation change.
        /// </summary>
        private readonly DelayedMethodInvoker delayMethodInvoker =
            new(600, DispatcherPriority.ContextIdle);

        private readonly IJumpToObjectNavigationManager jumpToObjectNavigationManager;
        private readonly IGlobalViewNavigationService globalViewNavigationService;
        /// <summary>
        /// Compared with SourceObjectType to decide whether a validation points into a script.
        /// </summary>
        private const string Script = nameof(Script);

        /// <summary>
        /// Holds the last queued dispatcher operation; if it is still pending when a new change
        /// arrives, it is aborted.
        /// </summary>
        private DispatcherOperation refreshOperation;

        /// <summary>
        /// All three levels start selected, so the first filter run includes every level.
        /// </summary>
        private bool isErrorSelected = true;
        private bool isWarningSelected = true;
        private bool isSecurityWarningSelected = true;
        private readonly IAppEnvService appEnvService;
        private bool isPageSourceEnabled = true;

        #endregion

        #region Constant

        /// <summary>
        /// Returned as PreferredHeight for the bottom tool pane.
        /// </summary>
        private const double PreferredFbzWindowHeight = 150;

        #endregion Constant

        #region Constructor

        public FeedbackZoneViewModel([NotNull] IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider)
            : base(uiServiceProvider)
        {
            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }

            if (domainServiceProvider == null)
            {
                throw ArgumentNull(nameof(domainServiceProvider));
            }

            // The service is created first because the page source at the end of the constructor
            // is built from it.
            service = InitializeService(domainServiceProvider);
            jumpToObjectNavigationManager = uiServiceProvider.Resolve<IJumpToObjectNavigationManager>();
            globalViewNavigationService = uiServiceProvider.Resolve<IGlobalViewNavigationService>();
            appEnvService = domainServiceProvider.GetService<IAppEnvService>();
            InitializeSubscriptions(domainServiceProvider);
            InitializeCommands();
            // The validation service must also implement IPagedDataProviderService, or this cast
            // throws InvalidCastException.
            PageSource = new ValidationItemsSourceProvider((IPagedDataProviderService)service);
        }

        #endregion Constructor

        protected override void InitializeCommands()
        {
            FilterCommand = new DelegateCommand<string>(OnExecuteFilter);
            GoToSourceCommand = new DelegateCommand<object>(OnGoToSource, CanGoToSource);
        }

        private bool CanGoToSource(object arg)
        {
            // Enabled when a row is selected, or when the command is invoked with a
            // ValidationModel directly.
            return (SelectedValidation != null) || (arg is ValidationModel);
        }

        private static IValidationDataProviderService InitializeService(IDomainServiceProvider domainServiceProvider)
        {
            var validationDataProvider = domainServiceProvider.GetService<IValidationDataProviderService>();
            // Throws when the provider is missing, so service is never null after construction.
            return validationDataProvider ??
                throw InvalidOperation("Feedback data provider Service is not initialized.");
        }

        private void InitializeSubscriptions(IDomainServiceProvider domainServiceProvider)
        {
            var eventManager = domainServiceProvider.GetService<IEventManager>();
            if (eventManager == null)
            {
                throw InvalidOperation("EventManager is not initialized.");
            }
            // Data changes refresh the page without deferring, while the project-created path uses
            // the deferred default.
            eventManager.Subscribe<ValidationDataChangeEventArgs>(OnValidationDataChanged);
            eventManager.Subscribe<AfterProjectCreatedEventArgs>(OnProjectCreatedEvent);
        }

        #region Command

        public DelegateCommand<string> FilterCommand { get; set; }

        public DelegateCommand<object> GoToSourceCommand { get; set; }

        #endregion Command

        #region Public Properties

        public override ToolPaneLocation PreferredLocation => ToolPaneLocation.Bottom;
        public override double PreferredHeight => PreferredFbzWindowHeight;
        public override string Id => GlobalView.FeedbackZone.ToString();
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.FeedbackZone.Localization", "TAB_FEEDBACKZONE_ERROR_LABEL");

        public ValidationItemsSourceProvider PageSource
        {
            get => pageSource;
            set => SetProperty(ref pageSource, value);
        }

        public ValidationModel SelectedValidation
        {
            get => selectedValidation;
            set => SetProperty(ref selectedValidation, value);
        }

        public bool IsPageSourceEnabled
        {
            get => isPageSourceEnabled;
            private set => SetProperty(ref isPageSourceEnabled, value);
        }

        public string SearchText
        {
            // A null search text on the page source reads as empty, so the setter's comparison
            // always has a non-null left side.
            get => PageSource.SearchText ?? string.Empty;
            set
            {
                // The comparison is ordinal, so changing only the case, such as "Err" to "err",
                // still refreshes. An identical value, or all counts being zero, leaves the text
                // as it was.
                if (SearchText.Equals(value, StringComparison.Ordinal) || !CanExecuteFilter())
                {
                    return;
                }
                PageSource.SearchText = value;
                RequestPageRefresh(false);
            }
        }

        public bool IsErrorSelected
        {
            get => isErrorSelected;
            set => SetProperty(ref isErrorSelected, value);
        }

        public bool IsWarningSelected
        {
            get => isWarningSelected;
            set => SetProperty(ref isWarningSelected, value);
        }

        public bool IsSecurityWarningSelected
        {
            get => isSecurityWarningSelected;
            set => SetProperty(ref isSecurityWarningSelected, value);
        }

        public int ErrorCount
        {
            get => errorCount;
            private set => SetProperty(ref errorCount, value);
        }

        public int WarningCount
        {
            get => warningCount;
            private set => SetProperty(ref warningCount, value);
        }

        public int SecurityWarningCount
        {
            get => securityWarningCount;
            private set => SetProperty(ref securityWarningCount, value);
        }

        private bool CanExecuteFilter()
        {
            // True when any level has at least one item; with counts 0, 0, 0, filtering and
            // searching are skipped.
            return ErrorCount != 0 || WarningCount != 0 || SecurityWarningCount != 0;
        }

        public override void OnApplicationLanguageChanged()
        {
            // Grid filters are cleared before the base handles the language change, then the page
            // is reloaded with the deferred flag and no callback.
            BaseGrid?.ClearAllFilters();
            base.OnApplicationLanguageChanged();
            PageSource.RequestRefresh(null, true);
        }

        #endregion Public Properties

        #region Private Properties

        private void OnExecuteFilter(string parameter)
        {
            if (!CanExecuteFilter())
            {
                return;
            }
            // For example, with warnings and errors selected and security warnings not, this
            // builds [Warning, Error] as integers and adds a single ErrorLevel filter.
            var levels = new List<int>();
            if (isWarningSelected)
            {
                levels.Add((int)ErrorLevel.Warning);
            }
            if (isErrorSelected)
            {
                levels.Add((int)ErrorLevel.Error);
            }
            if (isSecurityWarningSelected)
            {
                levels.Add((int)ErrorLevel.SecurityWarning);
            }

            // Earlier filters are cleared first so repeated runs don't stack them. With no level
            // selected, no ErrorLevel filter is added at all, rather than an empty one.
            PageSource.ClearAdditionalFilters();
            if (levels.Count > 0)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem("ErrorLevel", levels));
            }
            RequestPageRefresh(false);
        }

        private void RequestPageRefresh(bool deferInvoke)
        {
            // Every refresh requested here passes PageRefreshCallback; RefreshView and the
            // language change pass none and keep the selection.
            PageSource.RequestRefresh(PageRefreshCallback, deferInvoke);
        }

        private void PageRefreshCallback()
        {
            // The selection and selected ranges are dropped, and re-evaluating the command
            // disables GoTo unless it is called with a validation.
            SelectedValidation = null;
            SelectedRanges?.Clear();
            GoToSourceCommand?.RaiseCanExecuteChanged();
        }

        #endregion Private Properties

        #region Private Methods

        private void OnValidationDataChanged(ValidationDataChangeEventArgs args)
        {
            // Only a pending operation can be aborted; one that is already running is left to
            // finish.
            if (refreshOperation?.Status == DispatcherOperationStatus.Pending)
            {
                refreshOperation.Abort();
            }
            // The lambda runs on the invoker's dispatcher and hands UpdateValidationData(false) to
            // the delayed invoker, so the resulting page refresh is not deferred.
            refreshOperation = delayMethodInvoker.Dispatcher.InvokeAsync(() => delayMethodInvoker.InvokeDelayed(() => UpdateValidationData(false)));
        }

        private void OnGoToSource(object item)
        {
            // The command argument takes precedence over the current selection.
            var validation = item as ValidationModel ?? SelectedValidation;
            if (validation == null)
                return;
            // Info-level validations are ignored.
            if (validation.ErrorLevel == ErrorLevel.Info)
            {
                return;
            }

            var objectInfo = PrepareValidationToObjectInfo(validation);

            // This will open the definition view for property validations
            if (!string.IsNullOrEmpty(objectInfo.PropertyFullName))
            {
                globalViewNavigationService.ShowGlobalView(GlobalView.Definition);
            }
            // Navigation comes after the definition view is opened; if the manager resolved to
            // null, nothing is navigated.
            jumpToObjectNavigationManager?.NavigateToObject(objectInfo);
        }

        private async void OnProjectCreatedEvent(object obj)
        {
            await UpdateValidationData();
        }

        private NavigationObjectIdentifier PrepareValidationToObjectInfo(ValidationModel validationModel)
        {
            // A missing object id becomes Guid.Empty, while a missing object type throws, so every
            // identifier carries a type.
            var objectId = validationModel.ObjectUniqueId ?? Guid.Empty;
            var objectType = validationModel.ObjectType ?? throw new InvalidOperationException("Invalid Type");
            var subType = validationModel.Subtype;
            var parentIds = validationModel.ParentIds;
            // The control group id is the first parent id, or null when the list is null or empty;
            // the full parent list is still copied below.
            var controlGroupId = validationModel.ParentIds?.FirstOrDefault();
            // Script-sourced validations get a text editor identifier that carries the metadata
            // and uses the script index as its section index; all others get a plain identifier.
            if (validationModel.SourceObjectType == Script)
            {
                var validationNavigationItem = new TextEditorObjectIdentifier(objectType, subType, objectId, controlGroupId,
                    validationModel.PropertyFullName)
                {
                    Metadata = validationModel.Metadata,
                    SectionIndex = validationModel.ScriptIndex
                };
                if (parentIds != null)
                {
                    validationNavigationItem.ParentIds.AddRange(parentIds);
                }
                return validationNavigationItem;
            }
            else
            {
                var validationNavigationItem = new NavigationObjectIdentifier(objectType, subType, objectId, controlGroupId,
                    validationModel.PropertyFullName);
                if (parentIds != null)
                {
                    validationNavigationItem.ParentIds.AddRange(parentIds);
                }
                return validationNavigationItem;
            }
        }

        /// <summary>
        /// deferRefresh defaults to true for the project-created path; data changes pass false.
        /// </summary>
        private async Task UpdateValidationData(bool deferRefresh = true)
        {
            // Nothing is loaded unless a project store is open.
            if (!IsStoreOpened())
            {
                return;
            }
            try
            {
                var counts = await service.GetCountsByErrorTypeAsync(CancellationToken.None).ConfigureAwait(true);
                // A level missing from the result counts as 0; for example, a result of {Error: 3}
                // gives 3, 0 and 0.
                ErrorCount = counts.TryGetValue(ErrorLevel.Error, out int value) ? Convert.ToInt32(value) : 0;
                WarningCount = counts.TryGetValue(ErrorLevel.Warning, out value) ? Convert.ToInt32(value) : 0;
                SecurityWarningCount = counts.TryGetValue(ErrorLevel.SecurityWarning, out value) ? value : 0;
                // The page is asked to refresh only after all three counts are set.
                RequestPageRefresh(deferRefresh);
            }
            catch
            {
                // A failure is swallowed if the store closed during the call, and rethrown while
                // the store is still open.
                if(IsStoreOpened())
                {
                    throw;
                }
            }
        }

        private bool IsStoreOpened()
        {
            // A current project id is required; its value is then checked as an open store of type
            // Project.
            return appEnvService.CurrentProjectId != null && appEnvService.IsStoreOpened(
                new StoreInfo { StoreId = appEnvService.CurrentProjectId.Value, StoreType = StoreType.Project });
        }

        #endregion Private Methods

        #region IDataGridViewModelBase Members

        public RangeCollection SelectedRanges { get; set; }

        public void SelectedItemsChanged(RangeCollection selectedItems)
        {
            // A null collection or no selection yields -1, and -1 maps to no item.
            int selectedIndex = selectedItems?.GetFirstSelectionIndexOrDefault(-1) ?? -1;
            object selectedItem = selectedIndex < 0 ? null : BaseGrid.GetItemByIndex(selectedIndex);
            // An empty selection leaves the previous SelectedValidation as it is, rather than
            // clearing it.
            if (selectedItem == null)
            {
                return;
            }

            // A selected row that is not a ValidationModel clears the selection.
            SelectedValidation = selectedItem is ValidationModel validation ? validation : null;
            GoToSourceCommand.RaiseCanExecuteChanged();
        }

        public void RefreshView()
        {
            // Refreshes without the selection-clearing callback.
            PageSource?.RequestRefresh(null, true);
        }

        public SelectionInfo DataGridSelectionInfo { get; set; }

        #endregion IDataGridViewModelBase Members


        public IBaseGrid BaseGrid { get; set; }

        protected override void OnActivate()
        {
            // Paging is re-enabled whenever the pane becomes active.
            IsPageSourceEnabled = true;
            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            // Paging is turned off only when the pane is closed, not when it is merely
            // deactivated.
            if (close)
            {
                IsPageSourceEnabled = false;
            }
            base.OnDeactivate(close);
        }
    }
}
