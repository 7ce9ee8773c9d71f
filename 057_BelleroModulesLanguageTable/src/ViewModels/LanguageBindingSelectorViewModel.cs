/*
 * Lets the user pick a language text as a binding source, and add or update a text under a numeric
 * ID. InitializeAsyncOverride gets the language service, loads the tables, picks the default table
 * (or the first one) and sets ID 1. It then builds a paged item source and refreshes it,
 * preselecting the bound text when the options describe a language binding. Changing LanguageId or
 * SelectedTable revalidates and loads that ID's text into LanguageText, while changing
 * LanguageText only revalidates. Search and save both end in a paged refresh whose callback
 * reselects a row by unique ID, and _service stays null until initialization, so earlier lookups
 * only clear LanguageText.
 */
namespace Bellero.Modules.LanguageTable.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Annotations;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Controls;
    using Bellero.Core.DataVirtualization;
    using Bellero.Core.Localization;
    using Bellero.Core.TabManagement;
    using Bellero.Shared.Extensions;
    using Bellero.ThemesShared.Controls;
    using Bellero.UI.Shared.Common;
    using Domain.Core;
    using Domain.Core.BindingSystem;
    using Domain.Core.Common;
    using Domain.Core.LanguageManagement;
    using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

    public sealed class LanguageBindingSelectorViewModel : BindingSourceSelectorViewModelBase, IDataGridViewModelBase, INotifyDataErrorInfo
    {
        #region Member Fields

        private readonly IUIServiceProvider _uiServiceProvider;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IMessageDialogService _messageDialogService;
        private ItemsSourceProvider<LanguageText, ILanguageService> _pageSource;
        private ILanguageService _service;
        private SelectionInfo _dataGridSelectionInfo;
        private LanguageTable _selectedTable;
        private IList<LanguageTable> _languageTables;
        private long _languageId;
        private string _languageText;
        private bool _hasErrors;
        /// <summary>
        /// The limit counts UTF-8 bytes, not characters: 200 characters that take three bytes each
        /// count as 600 and fail.
        /// </summary>
        private const int MaxTextLength = 512;

        #endregion

        public LanguageBindingSelectorViewModel(
            [NotNull] IUIServiceProvider uiServiceProvider,
            IServiceClientFactory serviceClientFactory)
        {
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            // Used only to show the limit dialog when AddOrUpdate catches
            // ApplicationLimitExceededException.
            _messageDialogService = uiServiceProvider.Resolve<IApplicationService>().MessageDialogService;
            // ValidateAddOrUpdate calls InvalidateCanExecute, so the command's enabled state
            // follows each edit of LanguageText, LanguageId or SelectedTable.
            AddOrUpdateCommand = new DelegateCommand(AddOrUpdate, CanAddOrUpdate);
            SearchWatermark = GetWatermarkText();
        }

        #region IDataErrorInfo / ValidationRule

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// A null propertyName checks both fields, a name checks only that field. HasErrors is
        /// reset first, so it reflects only the fields checked in this call.
        /// </summary>
        private bool ValidateAddOrUpdate(string propertyName = null)
        {
            HasErrors = false;

            if (propertyName == null || propertyName == nameof(LanguageText))
            {
                HasErrors = ValidateLanguageText() != null;
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(LanguageText)));
            }

            if (propertyName == null || propertyName == nameof(LanguageId))
            {
                // The OR keeps an error found for LanguageText when both fields are checked in one
                // call.
                HasErrors = HasErrors || ValidateLanguageId() != null;
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(LanguageId)));
            }

            AddOrUpdateCommand.InvalidateCanExecute();

            return !HasErrors;
        }

        /// <inheritdoc />
        IEnumerable INotifyDataErrorInfo.GetErrors(string propertyName)
        {
            // Returns a one-element array holding the message, or null when the property is valid
            // or is neither of the two.
            switch (propertyName)
            {
                case nameof(LanguageText) when ValidateLanguageText() is { } validationText:
                    return new[] { validationText };
                case nameof(LanguageId) when ValidateLanguageId() is { } validationId:
                    return new[] { validationId };
            }

            return null;
        }

        private string ValidateLanguageId()
        {
            if (IsValidLanguageId(LanguageId))
            {
                return null;
            }

            return LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.PropertyInspector.Localization",
                "TBL_TEXTID_INTEGER_WARNING_MESSAGE");
        }

        /// <summary>
        /// Accepts 1 to 65535: 0 and 70000 fail, 65535 passes.
        /// </summary>
        private static bool IsValidLanguageId(long languageId)
            => (languageId > 0) && (languageId <= ushort.MaxValue);

        private string ValidateLanguageText()
        {
            // Null or empty text is valid; AddOrUpdate stores blank text as "[Empty]".
            if (string.IsNullOrEmpty(LanguageText))
            {
                return null;
            }

            if (System.Text.Encoding.UTF8.GetByteCount(LanguageText) > MaxTextLength)
            {
                return LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.FeedbackZone.Localization",
                    "ERROR_STRINGLENGTHOVER");
            }

            return null;
        }

        private bool CanAddOrUpdate(object arg)
        {
            return SelectedTable != null
                   && ValidateLanguageText() == null
                   && ValidateLanguageId() == null;
        }

        /// <summary>
        /// If a text with this ID already exists, only the selected table's column is written.
        /// Otherwise a new entry is created with the same text in every table. Afterwards the text
        /// is reloaded and its row is selected again, keeping the current search filters.
        /// </summary>
        private async void AddOrUpdate(object arg)
        {
            if (!ValidateAddOrUpdate())
            {
                return;
            }

            try
            {
                var text = string.IsNullOrWhiteSpace(LanguageText) ? "[Empty]" : LanguageText;
                var languageTexts = new LanguageText(new Dictionary<Guid, string>());

                // This existence check alone decides whether the write touches one table or all
                // tables.
                if (await _service.GetByIdAsync(LanguageId).ConfigureAwait(true) is not null)
                {
                    languageTexts.Texts.Add(SelectedTable.UniqueId, text);
                    languageTexts.Id = LanguageId;
                }
                else
                {
                    foreach (var table in LanguageTables)
                    {
                        languageTexts.Texts.Add(table.UniqueId, text);
                        languageTexts.Id = LanguageId;
                    }
                }

                await _service.AddOrUpdateTextAsync(languageTexts).ConfigureAwait(true);
                // Reloads the saved text into LanguageText and returns its unique ID so the
                // refresh can reselect that row.
                var textIdToSelect = await SelectedLanguageTextAsync(LanguageId).ConfigureAwait(true);
                RefreshWithRetainedFilters(textIdToSelect);
            }
            catch (ApplicationLimitExceededException exception)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(
                    _messageDialogService,
                    exception.Key,
                    exception.MaxCount,
                    "Bellero.Project.Localization");
            }
        }

        /// <summary>
        /// Without a service, or with an ID outside 1 to 65535, LanguageText is cleared and null is
        /// returned.
        /// </summary>
        private async Task<Guid?> SelectedLanguageTextAsync(long id)
        {
            if (_service == null || !IsValidLanguageId(id))
            {
                return SetLanguageTextAndGetId(null);
            }

            var text = await _service.GetByIdAsync(id).ConfigureAwait(true);
            // If LanguageId changed while awaiting, the result is returned without touching
            // LanguageText. For example, after typing 12 then 123, a late reply for 12 cannot
            // overwrite the text loaded for 123.
            if (id != LanguageId)
            {
                return text?.UniqueId;
            }

            return SetLanguageTextAndGetId(text);
        }

        #endregion

        public override async Task InitializeAsyncOverride()
        {
            // The service must exist before any table or text lookup below.
            _service = _serviceClientFactory.GetInstance<ILanguageService>(Options.StoreInfo);
            LanguageTables = await _service.GetByFilterAsync<LanguageTable>().ToListAsync().ConfigureAwait(true);
            var defaultTableId = await _service.GetDefaultTableIdAsync().ConfigureAwait(true);
            // Falls back to the first table when the default ID matches none, and stays null when
            // there are no tables.
            SelectedTable = LanguageTables.FirstOrDefault(t => t.Id == defaultTableId)
                            ?? LanguageTables.FirstOrDefault();
            if (SelectedTable != null)
            {
                // Through the setter this validates and loads the text for ID 1 in the selected
                // table.
                LanguageId = 1;
            }

            var appEnvService = _uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            PageSource = new ItemsSourceProvider<LanguageText, ILanguageService>(
                Options.StoreInfo,
                _serviceClientFactory,
                appEnvService,
                CreateLanguageTextItem);

            // Preselection happens only for a language binding that has either an initial language
            // value or an initial source. The primary source's ObjectId selects the row, and the
            // initial binding text is restored in the callback.
            if (Options.BindingType == BindingType.Language
                && (Options.InitialBindingValue?.BindingType == BindingType.Language
                    || Options.InitialBindingSource != null))
            {
                var textId = Options.PrimaryBindingSource?.ObjectId;
                Refresh(null, textId, Options.InitialBindingValue?.BindingText);
            }
            else
            {
                Refresh(null, null);
            }
        }

        private static LanguageTextItem CreateLanguageTextItem(LanguageText languageText)
        {
            return new LanguageTextItem(languageText, true);
        }

        public override bool IsSearchSupported => true;

        public override string SearchWatermark { get; }

        public override bool IsConverterSupported => false;

        public override bool IsBindingModeSupported => false;

        public RangeCollection SelectedRanges { get; set; }

        public ItemsSourceProvider<LanguageText, ILanguageService> PageSource
        {
            get => _pageSource;
            private set => SetProperty(ref _pageSource, value);
        }

        public SelectionInfo DataGridSelectionInfo
        {
            get => _dataGridSelectionInfo;
            set => SetProperty(ref _dataGridSelectionInfo, value);
        }

        /// <summary>
        /// Only the first selected index counts; the call does nothing when nothing is selected or
        /// the row is not a LanguageTextItem.
        /// </summary>
        public void SelectedItemsChanged(RangeCollection selectedItems)
        {
            var selectedIndex = selectedItems?.GetFirstSelectionIndexOrDefault(-1) ?? -1;
            if (selectedIndex < 0 || BaseGrid.GetItemByIndex(selectedIndex) is not LanguageTextItem textItem)
            {
                return;
            }

            BindingText = CreateBindingText(textItem);
        }

        public void RefreshView()
        {
            PageSource?.RequestRefresh();
        }

        public override string CreateBindingText(object clickedItem)
        {
            return CreateBindingText(clickedItem as LanguageTextItem);
        }

        public IBaseGrid BaseGrid { get; set; }

        public DelegateCommand AddOrUpdateCommand { get; }

        /// <summary>
        /// Formats "Id:text" using the text in the selected table's column, e.g. ID 5 with "Start"
        /// gives "5:Start". Returns null without an item or a table.
        /// </summary>
        private string CreateBindingText(LanguageTextItem languageTextItem)
        {
            if (languageTextItem is null || SelectedTable is null)
            {
                return null;
            }

            return FormattableString.Invariant($"{languageTextItem.Id}:{languageTextItem.GetTextById(SelectedTable.UniqueId)}");
        }

        private static string GetWatermarkText()
        {
            return LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.PropertyInspector.Localization",
                "DTG_COLUMNHEADER_TEXT");
        }

        #region Search

        public override void Search(string searchText)
        {
            Refresh(searchText, null);
        }

        /// <summary>
        /// Clears the selection and earlier filters, then filters the column named by the selected
        /// table's upper-cased unique ID in brackets. Search text is ignored when no table is
        /// selected.
        /// </summary>
        private void Refresh(string searchText, Guid? textIdToSelect, string bindingText = null)
        {
            if (PageSource == null)
            {
                return;
            }

            SelectedRanges?.Clear();
            PageSource.ClearAdditionalFilters();

            if (!string.IsNullOrWhiteSpace(searchText) && SelectedTable != null)
            {
                var filter = new PageFilterItem(
                    "[" + SelectedTable.UniqueId.ToString().ToUpperInvariant() + "]",
                    new[] { searchText.ToWildCharFilterString() });
                PageSource.AddAdditionalFilter(filter);
            }

            PageSource.RequestRefresh(() => RefreshCallback(textIdToSelect, bindingText, searchText));
        }

        /// <summary>
        /// Keeps the active search filters, so a saved text is reselected within the current result
        /// set.
        /// </summary>
        private void RefreshWithRetainedFilters(Guid? textIdToSelect)
        {
            if (PageSource == null)
            {
                return;
            }

            SelectedRanges?.Clear();
            PageSource.RequestRefresh(() => RefreshCallback(textIdToSelect, null, null));
        }

        /// <summary>
        /// The empty-result flag is set only for non-blank search text with a count below 1, so
        /// refreshes after a save always clear it. BindingText is replaced only when one was passed
        /// in.
        /// </summary>
        private async Task RefreshCallback(Guid? textIdToSelect, string bindingText, string searchText)
        {
            var noItemFound = !string.IsNullOrWhiteSpace(searchText)
                              && await PageSource.GetCountAsync(PageSource.PageFilters).ConfigureAwait(true) < 1;
            ShowNoItemFoundMessage = noItemFound;

            if (!textIdToSelect.HasValue)
            {
                return;
            }

            var index = await PageSource.GetIndexByIdAsync(textIdToSelect.Value).ConfigureAwait(true);
            if (index.HasValue)
            {
                DataGridSelectionInfo = new SelectionInfo(index.Value);
            }

            if (bindingText != null)
            {
                BindingText = bindingText;
            }
        }

        /// <summary>
        /// Shows the text's value for the selected table, or null when there is no text or no
        /// table.
        /// </summary>
        private Guid? SetLanguageTextAndGetId(LanguageText text)
        {
            if (SelectedTable == null)
            {
                LanguageText = null;
                return null;
            }

            LanguageText = text?.Texts[SelectedTable.UniqueId];
            return text?.UniqueId;
        }

        #endregion

        #region Database record properties

        public IList<LanguageTable> LanguageTables
        {
            get => _languageTables;
            private set => SetProperty(ref _languageTables, value);
        }

        public string LanguageText
        {
            get => _languageText;
            set
            {
                // Validation and lookup run only when SetProperty reports a change, which avoids
                // repeated lookups for the same value.
                if (!SetProperty(ref _languageText, value))
                {
                    return;
                }

                ValidateAddOrUpdate(nameof(LanguageText));
            }
        }

        public long LanguageId
        {
            get => _languageId;
            set
            {
                if (!SetProperty(ref _languageId, value))
                {
                    return;
                }

                ValidateAddOrUpdate(nameof(LanguageId));
                // The lookup is not awaited; its result is ignored, and stale replies are dropped
                // inside SelectedLanguageTextAsync.
                SelectedLanguageTextAsync(value);
            }
        }

        public LanguageTable SelectedTable
        {
            get => _selectedTable;
            set
            {
                if (!SetProperty(ref _selectedTable, value))
                {
                    return;
                }

                // Switching tables revalidates both fields and reloads the current ID's text from
                // the new table's column.
                OnPropertyChanged(nameof(HasLanguageTable));
                ValidateAddOrUpdate();
                SelectedLanguageTextAsync(LanguageId);
            }
        }

        public bool HasLanguageTable => SelectedTable != null;

        public bool HasErrors
        {
            get => _hasErrors;

            private set => SetProperty(ref _hasErrors, value);
        }
        #endregion
    }
}
