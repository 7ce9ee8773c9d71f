using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.LanguageTable.Constants;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>
    /// Universe item view model of the language table module.
    /// </summary>
    /// <seealso cref="Bellero.Infrastructure.Universe.IUniverseItemViewModel" />
    public class LanguageTableUniverseItemViewModel : IUniverseItemViewModel, IUndoable, IDisposable, IDelete, INotifyPropertyChanged
    {
        /// <summary>
        /// Created once and never replaced, so the null checks below do not change the outcome.
        /// </summary>
        private ObservableCollection<IUniverseItem> moduleData = new ObservableCollection<IUniverseItem>();
        private IEventAggregator eventAggregator;
        private int orderId;
        private IUndoRedoFactory undoRedoFactory;
        public LanguageTableUniverseItemViewModel(IEventAggregator eventAggregator, IUndoRedoFactory undoRedoFactory)
        {
            this.eventAggregator = eventAggregator;
            SelectedItems = new ObservableCollection<IUniverseItem>();
            this.undoRedoFactory = undoRedoFactory;
            // If the setting is missing or not a number, TryParse leaves the order at 0.
            int.TryParse(ConfigurationManager.AppSettings["LanguageUniverseOrder"], out orderId);
            // This handler is removed in Dispose; without that, the shared LocalizeDictionary
            // would keep this view model alive.
            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// <inheritdoc cref="Interfaces.Data.ICopyData.CanCopy" />
        /// </summary>
        public bool CanCopy
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can delete.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can delete; otherwise, <c>false</c>.
        /// </value>
        public bool CanDelete
        {
            get
            {
                // Cannot delete this option.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can paste.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can paste; otherwise, <c>false</c>.
        /// </value>
        public bool CanPaste
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// <inheritdoc cref="Interfaces.Data.IUniverseItemViewModel.Header" />
        /// </summary>
        public string Header
        {
            [CoverageExclude]
            get
            {
                return LocExtension.GetLocalizedValue<string>(Localization.LanguageLocalizationAssembly + Localization.LanguageTitle);
            }
        }

        /// <summary>
        /// <inheritdoc cref="Interfaces.Data.IUniverseItemViewModel.ItemImagePath" />
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                return PackUri.LanguageIcon;
            }
        }

        /// <summary>
        /// <inheritdoc cref="IUniverseItemViewModel.ModuleData" />
        /// </summary>
        public ObservableCollection<IUniverseItem> ModuleData
        {
            get
            {
                return moduleData;
            }
        }

        /// <inheritdoc />
        public int OrderID
        {
            get
            {
                return orderId;
            }
        }

        /// <inheritdoc />
        public IUniverseItem RootUniverseItem
        {
            get
            {
                if (moduleData == null)
                {
                    return null;
                }

                // Returns null when the list is empty, for example after Clear and before
                // PrepareUniverseData runs.
                return moduleData.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>A collection of <see cref="IUniverseItem" /> that is selected.</value>
        public ObservableCollection<IUniverseItem> SelectedItems { get; set; }

        /// <inheritdoc />
        public bool SupportsSearch
        {
            get
            {
                return false;
            }
        }

        /// <inheritdoc />
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                return undoRedoFactory.GetUndoRedoStack(UndoableModule.Language, UndoRedoStackType.UndoableCommand);
            }
        }

        /// <inheritdoc />
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            return item is LanguageTableUniverseItem;
        }

        /// <summary>
        /// <inheritdoc cref="Interfaces.Data.IUniverseItemViewModel.Clear" />
        /// </summary>
        public void Clear()
        {
            if (moduleData != null)
            {
                // Items are disposed before the list is cleared so their own children are released
                // too.
                foreach (IDisposable item in moduleData.OfType<IDisposable>())
                {
                    item.Dispose();
                }

                moduleData.Clear();
            }
        }

        /// <inheritdoc />
        public void ClearSearch()
        {
        }

        /// <summary>
        /// <inheritdoc cref="Interfaces.Data.ICopyData.Copy" />
        /// </summary>
        public void Copy()
        {
            // Copy is not supported for this module.
        }

        /// <summary>
        /// <inheritdoc cref="Interfaces.Data.ICopyData.Delete" />
        /// </summary>
        public void Delete()
        {
            // Delete is not supported for this module.
        }
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called when [double clicked].
        /// </summary>
        /// <param name="item">The selected universe item.</param>
        public void OnDoubleClicked(IUniverseItem item)
        {
            // A double click publishes false and a single click publishes true on the same event.
            eventAggregator.GetEvent<ShowLanguageViewEvent>().Publish(false);
        }

        /// <summary>
        /// called when locale is changed.
        /// </summary>
        public void OnLocaleChanged()
        {
            // Rebuilding the data creates the root item again with the label in the new locale.
            PrepareUniverseData();
            OnPropertyChanged(new PropertyChangedEventArgs("Header"));
        }

        /// <inheritdoc />
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Called when [single clicked].
        /// </summary>
        /// <param name="item">The selected universe item.</param>
        public void OnSingleClicked(IUniverseItem item)
        {
            eventAggregator.GetEvent<ShowLanguageViewEvent>().Publish(true);
        }

        /// <summary>
        /// <inheritdoc cref="Interfaces.Data.ICopyData.Paste" />
        /// </summary>
        public void Paste()
        {
            // Paste is not supported for this module.
        }

        /// <inheritdoc />
        public void PrepareUniverseData()
        {
            if (moduleData != null)
            {
                // The root item is replaced, not reused, and the old one is not disposed here.
                moduleData.Clear();
            }

            if (moduleData != null)
            {
                var item = new LanguageTableUniverseItem(LocExtension.GetLocalizedValue<string>(Localization.LanguageLocalizationAssembly + "TXT_LANGUAGE_ALLLANGUAGES"))
                {
                    UniverseParent = null,
                };
                moduleData.Add(item);
            }
        }

        /// <inheritdoc />
        public void Search(string searchText)
        {
        }

        /// <summary>
        /// Clears the universe data and detaches the locale changed event.
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release managed resources.
        /// </param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clear();
                LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
            }
        }

        /// <summary>
        /// Runs on any LocalizeDictionary property change, not only a culture change, and relabels
        /// every root item.
        /// </summary>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            foreach (var item in moduleData)
            {
                item.UpdateDisplayLabel();
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Header"));
        }
    }
}
