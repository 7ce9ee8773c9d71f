namespace Bellero.Modules.Converters.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Converter;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.Infrastructure.Universe;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using BRASANO.MiviTia.Interfaces.Internal;
    using WPFLocalizeExtension.Engine;

    /// <summary>
    /// Project-tree provider for converters; it rebuilds its single node on converter changes and
    /// relabels it when the UI language changes.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class ConverterUniverseItemViewModel : BindableBase, IConverterUniverseItemViewModel
    {
        #region Private Fields
        private ObservableCollection<IUniverseItem> _moduleData = new ObservableCollection<IUniverseItem>();

        private ILocalizationFactory _localizationFactory;

        /////<summary>
        /////Manage and controls undo redo related operation 
        /////</summary>
        private IUndoRedoFactory _undoRedoFactory;

        /////<summary>
        /////Subscription Token List
        /////</summary>
        private List<IEventSubscriptionToken> _subscriptionTokens;
        private IConverterService converterService;
        private IEventAggregator eventAggregator;
        private int orderId;

        private ObservableCollection<IUniverseItem> _selectedItems;
        #endregion Private Fields
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterUniverseItemViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">An instance of the <see cref="IEventAggregator"/></param>
        /// <param name="container">An instance of the <see cref="IUnityContainer"/></param>
        /// <param name="undoRedoFactory">An instance of the <see cref="IUndoRedoFactory"/></param>
        /// <param name="localizationFactory">An instance of the <see cref="ILocalizationFactory"/></param>
        /// <param name="selectedObjViewModel">An instance of the <see cref="ISelectedObjectViewModel"/></param>
        /// <param name="targetService">An instance of the <see cref="ITargetService"/></param>
        /// <param name="converterService">An instance of the converterService</param>
        public ConverterUniverseItemViewModel(IEventAggregator eventAggregator, IUnityContainer container, IUndoRedoFactory undoRedoFactory, ILocalizationFactory localizationFactory, ISelectedObjectViewModel selectedObjViewModel, ITargetService targetService, IConverterService converterService)
        {
            this.eventAggregator = eventAggregator;

            this._undoRedoFactory = undoRedoFactory;
            this._localizationFactory = localizationFactory;
            this._subscriptionTokens = new List<IEventSubscriptionToken>();
            this.converterService = converterService;
            // The node is rebuilt whenever a ConverterChangedEvent is raised; if the handler is
            // missing, a null token is stored in the list.
            this._subscriptionTokens.Add(targetService.EventHandler?.Subscribe<ConverterChangedEvent>(e => this.PrepareUniverseData()));
            // A missing or non-numeric setting leaves the order at 0.
            int.TryParse(ConfigurationManager.AppSettings["ConverterUniverseOrder"], out this.orderId);
            this.SelectedItems = new ObservableCollection<IUniverseItem>();
            LocalizeDictionary.Instance.PropertyChanged += this.UILocalization_Changed;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether copy is possible
        /// </summary>
        public bool CanCopy
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether delete is possible
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether paste is possible
        /// </summary>
        public bool CanPaste
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets header for Universe
        /// </summary>
        public string Header
        {
            [CoverageExclude]
            get
            {
                return this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ConverterLocalizationAssembly + "TXT_CONVERTERS_UNIVERSE");
            }
        }

        /// <summary>
        /// Gets itemImageSource
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                return Modules.Converters.Constants.PackUri.ConverterIcon;
            }
        }

        /// <summary>
        /// Gets module Data
        /// </summary>
        public ObservableCollection<IUniverseItem> ModuleData
        {
            get
            {
                return this._moduleData;
            }
        }

        /// <summary>
        /// Gets or sets OrderID for Universe
        /// </summary>
        public int OrderID
        {
            get
            {
                return this.orderId;
            }

            set
            {
                this.orderId = value;
            }
        }

        /// <summary>
        /// Gets root universe item
        /// </summary>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                // Returns null when ModuleData is empty, for example after Clear and before
                // PrepareUniverseData runs.
                return this._moduleData?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets or sets selected items
        /// </summary>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get { return this._selectedItems; }
            set
            {
                this._selectedItems = value;
                OnPropertyChanged(() => SelectedItems);
            }
        }

        /// <summary>
        /// Gets to check if Converter Univers Suppports Search
        /// </summary>
        public bool SupportsSearch
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets UndoRedo Stack
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get { return this._undoRedoFactory.GetUndoRedoStack(UndoableModule.Converter, UndoRedoStackType.Normal); }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Checks to see if it can handle specified universe item.
        /// </summary>
        /// <param name="item">Universe item needs to be handled.</param>
        /// <returns>Returns true - if it can handle it, otherwise false.</returns>
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            return item is ConverterUniverseItem;
        }

        /// <summary>
        /// Clears this instance.
        /// This method executes after root is removed.
        /// </summary>
        public void Clear()
        {
            this.ModuleData.Clear();
        }

        /// <summary>
        /// Clear the search
        /// </summary>
        public void ClearSearch()
        {
        }

        /// <summary>
        /// Copy selected item to clip borad
        /// </summary>
        public void Copy()
        {
        }

        /// <summary>
        /// Delete selected
        /// </summary>
        public void Delete()
        {
        }

        /// <summary>
        /// Dispose Object
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Loads an Converter content when double clicked on that particular converter node
        /// </summary>
        /// <param name="item">selected universe item</param>
        public void OnDoubleClicked(IUniverseItem item)
        {
            this.LoadConverterView(item, false);
        }

        /// <summary>
        /// Loads an Converter content when single clicked on that particular converter node
        /// </summary>
        /// <param name="item">selected universe item</param>
        public void OnSingleClicked(IUniverseItem item)
        {
            this.LoadConverterView(item, true);
        }

        /// <summary>
        /// Copy items from clip board to model
        /// </summary>
        public void Paste()
        {
        }

        /// <summary>
        /// Populates universeItem
        /// </summary>
        public void PrepareUniverseData()
        {
            // The collection is cleared and refilled rather than replaced, so existing bindings to
            // ModuleData keep working.
            _moduleData?.Clear();
            ObservableCollection<IUniverseItem> items = new ObservableCollection<IUniverseItem>();
            if (this._moduleData != null)
            {
                string udtConvert = this._localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ConverterLocalizationAssembly + "TXT_CONVERTERS_UDTCONVERTERS") ?? "User-Defined Converter";
                // The count is kept in the label's parentheses because UpdateDisplayLabel depends
                // on that format; the child collection is passed in empty.
                ConverterUniverseItem converterModels = new ConverterUniverseItem(udtConvert + " (" + this.converterService?.QueryProvider.GetConvertersCount() + ")", items);
                this._moduleData.Add(converterModels);
            }
        }

        /// <summary>
        /// Search a text in the tree
        /// </summary>
        /// <param name="searchText">search text</param>
        public void Search(string searchText)
        {
        }
        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// Dispose Object
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing from the static LocalizeDictionary is required, or that singleton
                // keeps this instance alive.
                LocalizeDictionary.Instance.PropertyChanged -= this.UILocalization_Changed;
            }
        }

        /// <summary>
        /// Update modified label
        /// </summary>
        /// <param name="item">universe item</param>
        /// <param name="isPreview">is preview</param>
        private void LoadConverterView(IUniverseItem item, bool isPreview)
        {
            // A fresh collection is assigned instead of mutating the old one, so bindings see a
            // new reference.
            if (this.SelectedItems != null)
            {
                this.SelectedItems.Clear();
                this.SelectedItems = null;
            }

            this.SelectedItems = new ObservableCollection<IUniverseItem>();
            ConverterUniverseItem converterModels = item as ConverterUniverseItem;
            if (converterModels != null)
            {
                this.SelectedItems.Add(converterModels);
                // Only converter group nodes open the editor; any other item just leaves the
                // selection empty.
                this.eventAggregator.GetEvent<ShowConverterEditorViewEvent>().Publish(new Tuple<bool, string>(isPreview, null));
            }

            this.OnPropertyChanged(() => SelectedItems);
        }

        /// <summary>
        /// Runs on any LocalizeDictionary property change, not only a culture change; each node
        /// rebuilds its label from the current culture.
        /// </summary>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            foreach (var m in this._moduleData)
            {
                m.UpdateDisplayLabel();
            }

            this.OnPropertyChanged("Header");
        }
        #endregion Private Methods
    }
}
