/*
 * Drives a dialog for choosing a language-table text to bind to a property, built on the shared
 * binding-selector base class. On initialization it loads the language regions from the target
 * service's language service, picks the default or first region, and fills AvailableTexts with
 * that region's texts narrowed by Filter; changing Filter or the region fetches them again. The
 * TextId and TextName inputs feed AddLanguageCommand, which either updates an existing text for
 * the selected region or adds a new one, then reloads the list and selects the result. When the
 * view reports that its items source has finished changing, the selection is restored from the
 * existing binding or from a cross-reference search text. TextId is validated through
 * IDataErrorInfo as an integer from 1 to 65535.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System;
using System.ComponentModel;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
	/// <summary>
	/// The LangaugeBindingSelector ViewModel class
	/// </summary>
	public class LanguageBindingSelectorViewModel : BaseBindingSelectorViewModel, IDataErrorInfo
    {
        private readonly IEventAggregator _eventAggregator;
        private DelegateCommand _addLanguageCommand;
        /// <summary>
        /// Texts of the selected region shown in the list; it is replaced as a whole by
        /// FilterLanguageTexts and RefreshSelectedRegionTextsCollection, and only edited in place
        /// by Clear.
        /// </summary>
        private ObservableCollection<ITextDefine> _availableTexts;
        private DelegateCommand _collapseAllCommand;
        private string _filter;
        /// <summary>
        /// Three-state expand flag bound by the view; CollapseAll sets it to false and then back to
        /// null.
        /// </summary>
        private bool? _isExpandAll;
        private ObservableCollection<ILanguageRegion> _languageRegions;

        private ILanguageRegion _selectedLanguageRegion;

        private ITextDefine _selectedText;
        /// <summary>
        /// Raw user input for the text id, which may hold any string, so every use parses it with
        /// int.TryParse or checks it through ValidateID first.
        /// </summary>
        private string _textId;
        private string _textName;
        private readonly ILocalizationFactory _localizationFactory;
        private readonly ITargetService _targetService;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageBindingSelectorViewModel"/> class.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="factories">The factories.</param>
        /// <param name="propertyMarkerContainer">The property marker container.</param>
        /// <param name="unityContainer"> The unity container.</param>
        /// <param name="localizationFactory"> The localization factory.</param>
        /// <param name="eventAggregator"> Event aggregator </param>
        public LanguageBindingSelectorViewModel(ITargetService service, IFactoryAggregator factories, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, ILocalizationFactory localizationFactory, IEventAggregator eventAggregator)
            : base(service, factories, propertyMarkerContainer, unityContainer)
        {
            _targetService = service;
            _localizationFactory = localizationFactory;
            _eventAggregator = eventAggregator;

            // Both collections start non-null, so the Clear in InitializeInternal and the Count
            // checks in CanAddText work before any region has been loaded.
            this.LanguageRegions = new ObservableCollection<ILanguageRegion>();
            this.AvailableTexts = new ObservableCollection<ITextDefine>();

            // CanAddText decides whether the command is enabled; the TextId and TextName setters
            // call RaiseCanExecuteChanged so the button state follows typing.
            this._addLanguageCommand = new DelegateCommand(this.AddorUpdateLanguageText, this.CanAddText);
            // CanCollapseAll always returns true, so collapsing is never disabled.
            this._collapseAllCommand = new DelegateCommand(this.CollapseAll, () => this.CanCollapseAll);

            // Binding type name that SelectRespectiveProperty compares, ignoring case, to
            // recognize an existing binding of this kind.
            this.SelectedBindType = "LanguageTable";

            // The title is loaded again in InitializeInternal with the same resource key.
            this.DialogTitle =
                _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly
                                                               +
                                                               Constants.Localization.LanguageSelectorTitle);
            // Invoked by the view once its items source has been replaced, which is when
            // AvailableTexts can be searched to restore a selection.
            ItemsSourceChangeCompletedCommand = new DelegateCommand(OnItemsSourceChangeCompleted);
        }

        /// <summary>
        /// Allows adding in two cases, both needing at least one region: a TextId that passes
        /// ValidateID (update, or add with that id), or a blank TextId with a non-blank TextName
        /// (add with an id issued by the service). Example: TextId "70000" fails validation, so the
        /// command stays disabled even with a name; TextId "" with TextName "Start" enables it.
        /// </summary>
        private bool CanAddText()
        {
            if (!string.IsNullOrWhiteSpace(this.TextId) && this.ValidateID() == string.Empty
                                                        && this.LanguageRegions.Count > 0)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(this.TextId) && !string.IsNullOrWhiteSpace(this.TextName)
                                                       && this.LanguageRegions.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the AddLanguageCommand.
        /// </summary>
        /// <value>The AddLanguageCommand.</value>
        public DelegateCommand AddLanguageCommand
        {
            get { return this._addLanguageCommand; }
        }

        /// <summary>
        /// Gets or sets the AvailableTexts.
        /// </summary>
        /// <value>The AvailableTexts.</value>
        public ObservableCollection<ITextDefine> AvailableTexts
        {
            get
            {
                return _availableTexts;
            }
            set
            {
                _availableTexts = value;
                OnPropertyChanged("AvailableTexts");
            }
        }

        /// <summary>
        /// Gets the value indicating whether expandAll can executed or not.
        /// </summary>
        /// <value>The value indicating whether expandAll can executed or not.</value>
        public bool CanCollapseAll
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the CollapseAllCommand.
        /// </summary>
        /// <value>The CollapseAllCommand.</value>
        public ICommand CollapseAllCommand
        {
            get { return this._collapseAllCommand; }
        }

        #region IDataErrorInfo members

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            // The object-level error is always null; validation is reported per column through the
            // indexer.
            get
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets the Filter.
        /// </summary>
        /// <value>The Filter.</value>
        public override string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                // Only a real change fetches texts again, so assigning the same string makes no
                // service call.
                if (this._filter != value)
                {
                    this._filter = value;
                    OnPropertyChanged("Filter");
                    FilterLanguageTexts();
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsExpandAll.
        /// </summary>
        /// <value>The IsExpandAll.</value>
        public bool? IsExpandAll
        {
            get
            {
                return _isExpandAll;
            }
            set
            {
                // No equality check here, so every assignment raises a change notification.
                _isExpandAll = value;
                this.OnPropertyChanged(() => this.IsExpandAll);
            }
        }

        /// <summary>
        /// Gets the ItemsSourceChangeCompletedCommand.
        /// </summary>
        /// <value>The ItemsSourceChangeCompletedCommand.</value>
        public DelegateCommand ItemsSourceChangeCompletedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the language regions.
        /// </summary> 
        /// <value>The language regions.</value>
        public ObservableCollection<ILanguageRegion> LanguageRegions
        {
            get
            {
                return _languageRegions;
            }
            set
            {
                _languageRegions = value;
                OnPropertyChanged("LanguageRegions");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedLanguageRegion.
        /// </summary>
        /// <value>The SelectedLanguageRegion.</value>
        public ILanguageRegion SelectedLanguageRegion
        {
            get
            {
                return _selectedLanguageRegion;
            }
            set
            {
                // After the region changes, the text list is reloaded for it and, when TextId
                // holds an integer, TextName is refilled with that id's text in the new region.
                SetProperty(ref this._selectedLanguageRegion, value);
                FilterLanguageTexts();
                int parsedValue;
                if (int.TryParse(this._textId, out parsedValue))
                {
                    this.SetTextNameOnValidId(parsedValue);
                }
            }
        }

        /// <summary>
        /// Gets the SelectedLanguageText.
        /// </summary>
        /// <value>The SelectedLanguageText.</value>
        public string SelectedLanguageText
        {
            get
            {
                if (SelectedText != null)
                {
                    // Display form "id:text"; for example TextId 7 and Text "Start" give
                    // "7:Start", which SelectRespectiveProperty can parse back through
                    // CrossReferenceSearchText.
                    return SelectedText.TextId + ":" + SelectedText.Text;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the SelectedText.
        /// </summary>
        /// <value>The SelectedText.</value>
        public ITextDefine SelectedText
        {
            get
            {
                return _selectedText;
            }
            set
            {
                SetProperty(ref this._selectedText, value);
                // Publishes the display string through the base class so listeners see the new
                // selection; the first two arguments are passed as null.
                OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(null, null, SelectedLanguageText));
            }
        }

        /// <summary>
        /// Gets or sets the TextId.
        /// </summary>
        /// <value>The TextId.</value>
        public string TextId
        {
            get
            {
                return _textId;
            }
            set
            {
                SetProperty(ref this._textId, value);
                // CanAddText depends on TextId, so the command is told to re-query its state.
                this._addLanguageCommand.RaiseCanExecuteChanged();
                int parsedValue;
                // Typing an id that already exists fills TextName with its text in the selected
                // region; non-numeric input leaves TextName as it is.
                if (int.TryParse(this._textId, out parsedValue))
                {
                    this.SetTextNameOnValidId(parsedValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the TextName.
        /// </summary>
        /// <value>The TextName.</value>
        public string TextName
        {
            get
            {
                return _textName;
            }
            set
            {
                SetProperty(ref this._textName, value);
                // CanAddText also depends on TextName when TextId is blank.
                this._addLanguageCommand.RaiseCanExecuteChanged();
            }
        }
        #region IDataErrorInfo members

        /// <summary>
        /// Gets the filtered text to be applied and validation message
        /// 
        /// on the column TextId.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                // Only TextId is validated; every other column returns an empty string, meaning no
                // error.
                if (columnName == "TextId")
                {
                    return this.ValidateID();
                }
                return result;
            }
        }
        #endregion
        #region Protected Properties
        /// <summary>
        /// Gets the type of the intellisense.
        /// </summary>
        /// <value>The type of the intellisense.</value>
        protected override IntellisenseFilterType IntellisenseType
        {
            get
            {
                return IntellisenseFilterType.Guid;
            }
        }
        #endregion

        #region Protected Methods
        protected override void OnSelectorPropertyChanged(SelectorPropertyChangedEventArgs e)
        {
            base.OnSelectorPropertyChanged(e);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Filter Language texts available.
        /// </summary>
        private void FilterLanguageTexts()
        {
            // With no region selected the current list is kept. The result is cast with as, so a
            // service result of another type sets AvailableTexts to null.
            if (SelectedLanguageRegion != null)
            {
                AvailableTexts = _targetService.LanguageService.GetFilteredTexts(this.Filter, SelectedLanguageRegion.ID) as ObservableCollection<ITextDefine>;
            }
        }

        /// <summary>
        /// Validate ID for erros.
        /// </summary>
        /// <returns>string value of error message</returns>
        private string ValidateID()
        {
            string errorMessage = string.Empty;
            // A blank id is not an error, because CanAddText and AddorUpdateLanguageText treat it
            // as the add-with-new-id path.
            if (string.IsNullOrWhiteSpace(TextId))
            {
                return errorMessage;
            }

            int conersion;
            if (int.TryParse(TextId, out conersion))
            {
                // Accepts 1 to 65535 inclusive; 0, -5 and 65536 give the positive-range warning,
                // while "abc" or "1.5" fail parsing and give the integer warning.
                if (!(conersion > 0 && conersion < 65536))
                {
                    errorMessage = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "TBL_TEXTID_POSITIVE_WARNING_MESSAGE");
                }
            }
            else
            {
                errorMessage = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "TBL_TEXTID_INTEGER_WARNING_MESSAGE");
            }

            return errorMessage;
        }

        /// <summary>
        /// Gets the language service's binding dictionary for propertyString and, when it has a
        /// Source entry, adds Mode and FallbackValue into that nested dictionary. The casts require
        /// the entry to be a Dictionary&lt;string,object&gt;, and Add throws if either key is
        /// already there. Without a Source entry the dictionary is returned unchanged.
        /// </summary>
        public override IDictionary<string, object> CreateBindingSource(string propertyString, string mode, IPropertyValue fallbackValue)
        {
            object readOnlyDictionary;
            var sourceValue = TargetService.LanguageService.GetBindingDictionary(propertyString);
            if (sourceValue.TryGetValue("Source", out readOnlyDictionary))
            {
                ((Dictionary<string,object>)readOnlyDictionary).Add("Mode", mode);
                ((Dictionary<string,object>)readOnlyDictionary).Add("FallbackValue", fallbackValue);
            }
            return sourceValue;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void InitializeInternal()
        {
            // Regions are fetched again on every initialization; the as cast yields null for
            // another collection type, which the check below handles.
            LanguageRegions = _targetService.LanguageService.GetLanguageRegions() as ObservableCollection<ILanguageRegion>;
            DialogTitle = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly +
                    Constants.Localization.LanguageSelectorTitle);
            // Cleared before a region is chosen, so texts from an earlier use are not shown when
            // no regions exist.
            AvailableTexts.Clear();
            if (LanguageRegions != null && LanguageRegions.Count > 0)
            {
                // A default region id of 0 means no default, so the first region is taken; a
                // nonzero id that matches no region selects null, and the refresh then leaves the
                // list empty. The setter already filters texts, and the call below fetches them
                // again the same way.
                SelectedLanguageRegion = _targetService.LanguageService.GetDefaultRegionId() != 0 ? LanguageRegions.FirstOrDefault(x => x.ID == _targetService.LanguageService.GetDefaultRegionId()) : LanguageRegions.FirstOrDefault();
                RefreshSelectedRegionTextsCollection();
            }
        }

        /// <summary>
        /// The SelectProperty.
        /// </summary>
        protected override void SelectRespectiveProperty()
        {
            int bindingLanguageId;
            bool boundTextSelected = false;

            // Only a binding of the LanguageTable type whose Source Expression parses as an
            // integer counts as an existing selection; its id is looked up among the loaded texts.
            if (BindablePropertyObject?.Binding != null && BindablePropertyObject.Binding.Type.Equals(this.SelectedBindType, StringComparison.OrdinalIgnoreCase) &&
                int.TryParse(BindablePropertyObject.Binding.Source.SourceValue["Expression"].ToString(), out bindingLanguageId))
            {
                SelectedText = AvailableTexts.FirstOrDefault(x => x.TextId == bindingLanguageId);
                boundTextSelected = SelectedText != null;
            }

            // If compiled without errors in XAML.
            // Care should be taken only when the TextId is duplicated.
            // Ideally, TextId should be unique.
            if (!string.IsNullOrEmpty(CrossReferenceSearchText))
            {
                int languageId;
                // The search text may be a bare id or the "id:text" form; for example "12:Start"
                // has its separator at index 2 and yields "12", while "12" is used whole. When
                // set, it overrides the bound selection, and a non-numeric prefix leaves the
                // earlier selection in place.
                var separatorIndex = CrossReferenceSearchText.IndexOf(":", StringComparison.OrdinalIgnoreCase);
                string textId = CrossReferenceSearchText;
                if (separatorIndex > -1)
                {
                    textId = CrossReferenceSearchText.Substring(0, separatorIndex);
                }

                if (int.TryParse(textId, out languageId))
                {
                    SelectedText = AvailableTexts.FirstOrDefault(x => x.TextId == languageId);
                }
            }
            else if (!boundTextSelected)
            {
                // With no bound text and no search text, the first text is selected, or null when
                // the list is empty.
                SelectedText = AvailableTexts.FirstOrDefault();
            }

            // Raises change notifications for all bound properties so the view picks up the
            // restored state.
            OnPropertiesChanged();
        }

        /// <summary>
        /// Add Edited Language Text.
        /// </summary>
        private void AddorUpdateLanguageText()
        {
            // Without a language service nothing is added and the inputs stay as typed.
            if (this._targetService?.LanguageService == null)
            {
                return;
            }

            // Checks room for one more table item; when the limit is reached, the limit object
            // creates its limit information and nothing is added.
            if (this._targetService.LanguageService.LanguageApplicationLimit != null && !this._targetService.LanguageService.LanguageApplicationLimit.CanAddTableItem(1))
            {
                this._targetService.LanguageService.LanguageApplicationLimit.CreateTableItemLimitInfo();
                return;
            }

            // Stays 0 unless a branch below yields an id, and 0 is treated as "nothing added"
            // further down.
            int languageTextGuid = 0;
            if (!string.IsNullOrWhiteSpace(this.TextId) && this.ValidateID() == string.Empty)
            {
                // update edited language text and Add to available texts.
                languageTextGuid = int.Parse(this.TextId, CultureInfo.InvariantCulture);

                // This is supposed to run in silence mode without throwing any exception
                if (_targetService.LanguageService.CheckTextIdExists(languageTextGuid))
                {
                    // Updating needs a region; returning here keeps the inputs and the list
                    // unchanged.
                    if (SelectedLanguageRegion == null)
                    {
                        return;
                    }

                    // An existing id updates that text only for the selected region with the
                    // current TextName.
                    _targetService.LanguageService.UpdateLanguageText(this.TextName, languageTextGuid, SelectedLanguageRegion.ID);
                }
                else
                {
                    // This will throw an event
                    languageTextGuid = _targetService.LanguageService.AddLanguageText(this.TextName, languageTextGuid);
                }
            }
            else if (string.IsNullOrWhiteSpace(this.TextId) && !string.IsNullOrEmpty(this.TextName))
            {
                // Add new language text.
                languageTextGuid = _targetService.LanguageService.AddLanguageText(this.TextName, 0);
            }

            // If languageTextGuid is default value, it means either we have failed to issue unique text Id or id is not valid.
            // In that case just return, the event handler subscribed has already throws the validation errors.
            if (languageTextGuid == 0)
            {
                // The inputs are kept so the user can correct them.
                return;
            }
            // re-filter to load newly added item.
            RefreshSelectedRegionTextsCollection();
            // The list is loaded again with the current filter, so the new or updated item can be
            // found.
            FilterLanguageTexts();
            // Selects the new or updated item, or null when the current filter excludes it.
            SelectedText = AvailableTexts.FirstOrDefault(x => x.TextId == languageTextGuid);

            // Reset textid and textname
            this.TextId = null;
            this.TextName = string.Empty;
            this._addLanguageCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Collapses all items.
        /// </summary>
        private void CollapseAll()
        {
            // Setting false collapses the bound items; resetting to null returns the flag to its
            // neutral state, so the next call changes it to false again.
            IsExpandAll = false;
            IsExpandAll = null;
        }

        /// <summary>
        /// The ItemsSourceChangeCompleted method.
        /// </summary>
        private void OnItemsSourceChangeCompleted()
        {
            // The selection can only be restored once the view has its new items, so this runs on
            // the view's notification rather than during initialization.
            this.SelectRespectiveProperty();
        }

        /// <summary>
        /// On Properties changed.
        /// </summary>
        private void OnPropertiesChanged()
        {
            OnPropertyChanged("Filter");
            OnPropertyChanged("AvailableTexts");
            OnPropertyChanged("SelectedText");
            OnPropertyChanged("SelectedLanguageRegion");
            OnPropertyChanged("LanguageRegions");
            OnPropertyChanged("TextId");
            OnPropertyChanged("TextName");
        }

        private void RefreshSelectedRegionTextsCollection()
        {
            // Clears first, so without a selected region the list ends empty, unlike
            // FilterLanguageTexts, which keeps the current list.
            AvailableTexts.Clear();
            if (LanguageRegions != null && LanguageRegions.Count > 0 && SelectedLanguageRegion != null)
            {
                AvailableTexts = _targetService.LanguageService.GetFilteredTexts(this.Filter, SelectedLanguageRegion.ID) as ObservableCollection<ITextDefine>;
            }
        }

        private void SetTextNameOnValidId(int id)
        {
            // The id may exist without a text in the selected region; the null-conditional access
            // then sets TextName to null.
            if (this._targetService?.LanguageService != null && this._targetService.LanguageService.CheckTextIdExists(id) && SelectedLanguageRegion != null)
            {
                this.TextName =
                    this._targetService.LanguageService.GetTextsByRegionID(SelectedLanguageRegion.ID)
                        .FirstOrDefault(x => x.TextId == id)?.Text;
            }
        }
        #endregion
    }
}
