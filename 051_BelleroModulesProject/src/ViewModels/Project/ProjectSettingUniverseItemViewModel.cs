namespace Bellero.Modules.Project.ViewModels.Project
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Configuration;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Universe;
    using Bellero.Modules.Project.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// ProjectSettingUniverseItemViewModel
    /// </summary>
    public class ProjectSettingUniverseItemViewModel : BindableBase, IUniverseItemViewModel
    {
        /// <summary>
        /// The header
        /// </summary>
        private string _header;

        /// <summary>
        /// The project service
        /// </summary>
        private readonly IProjectService _projectService;

        /// <summary>
        /// The selected object
        /// </summary>
        private readonly ISelectedObjectViewModel _selectedObj;

        /// <summary>
        /// The unity container
        /// </summary>
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// The order identifier
        /// </summary>
        private int orderId;

        /// <summary>
        /// The selected items
        /// </summary>
        private ObservableCollection<IUniverseItem> selectedItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSettingUniverseItemViewModel" /> class.
        /// </summary>
        /// <param name="selectedObj">The selected object.</param>
        /// <param name="projectService">The project service.</param>
        /// <param name="localizationFactory">The localization factory.</param>
        /// <param name="unityContainer">The unity container.</param>
        public ProjectSettingUniverseItemViewModel(ISelectedObjectViewModel selectedObj, IProjectService projectService, ILocalizationFactory localizationFactory, IUnityContainer unityContainer)
        {
            this._selectedObj = selectedObj;
            this._projectService = projectService;
            this._unityContainer = unityContainer;
            // A missing or non-numeric ProjectSettingsOrder leaves the order at 0.
            int.TryParse(ConfigurationManager.AppSettings["ProjectSettingsOrder"], out this.orderId);

            // The module tree always holds exactly this one settings item, which RootUniverseItem
            // relies on.
            this.ModuleData = new ObservableCollection<IUniverseItem>
                                  {
                                      new ProjectSettingUniverseItem()
                                          {
                                              DisplayLabel = localizationFactory.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TITLE_SETTINGS")
                                          }
                                  };
            this.SelectedItems = new ObservableCollection<IUniverseItem>();

            this._header = localizationFactory.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TITLE_PROJECT");
            // Subscribes to the LocalizeDictionary singleton with no matching unsubscribe in this
            // class, so the instance lives as long as that singleton.
            LocalizeDictionary.Instance.PropertyChanged += this.UILocalization_Changed;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can copy.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can copy; otherwise, <c>false</c>.
        /// </value>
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
        /// <c>true</c> if this instance can delete; otherwise, <c>false</c>.
        /// </value>
        public bool CanDelete
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can paste.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can paste; otherwise, <c>false</c>.
        /// </value>
        public bool CanPaste
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string Header
        {
            get
            {
                return this._header;
            }

            private set
            {
                this._header = value;
            }
        }

        /// <summary>
        /// item Image SourceAddress
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                return "Project";
            }
        }

        /// <summary>
        /// Gets the module data.
        /// </summary>
        /// <value>
        /// The module data.
        /// </value>
        public ObservableCollection<IUniverseItem> ModuleData { get; }

        /// <summary>
        /// Gets the order identifier.
        /// </summary>
        /// <value>The order identifier.</value>
        public int OrderID
        {
            get
            {
                return this.orderId;
            }
        }

        /// <summary>
        /// Gets the root universe item.
        /// </summary>
        /// <value>
        /// The root universe item.
        /// </value>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                // First() cannot throw because ModuleData is filled in the constructor and never
                // replaced.
                return this.ModuleData.First();
            }
        }

        /// <summary>
        /// Gets the selected items.
        /// </summary>
        /// <value>
        /// The selected items.
        /// </value>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get
            {
                return this.selectedItems;
            }

            set
            {
                this.selectedItems = value;
                this.OnPropertyChanged(() => this.SelectedItems);
            }
        }

        /// <summary>
        /// Gets a value indicating whether search is supported.
        /// </summary>
        /// <value><c>true</c> if search is supported; otherwise, <c>false</c>.</value>
        public bool SupportsSearch { get; }

        /// <summary>
        /// Gets the undo redo stack.
        /// </summary>
        /// <value>The undo redo stack.</value>
        public IUndoRedoStack UndoRedoStack { get; }

        /// <summary>
        /// Determines whether [can handle universe item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// true if [can handle universe item]
        /// </returns>
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            return item is ProjectSettingUniverseItem;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clears the search.
        /// </summary>
        public void ClearSearch()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        public void Copy()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        public void Delete()
        {
           throw new NotSupportedException();
        }

        /// <summary>
        /// Called when [double clicked].
        /// </summary>
        /// <param name="item">The item.</param>
        public void OnDoubleClicked(IUniverseItem item)
        {
            // Double click does the same as a single click.
            this.OnSingleClicked(item);
        }

        /// <summary>
        /// Called when [single clicked].
        /// </summary>
        /// <param name="item">The item.</param>
        public void OnSingleClicked(IUniverseItem item)
        {
            // Publishing the unselect event first clears other modules' selections before project
            // settings take over the inspector.
            var eventAggregator = this._unityContainer.Resolve<Microsoft.Practices.Prism.PubSubEvents.IEventAggregator>();
            if (eventAggregator != null)
            {
                var selectObjectEvent = eventAggregator.GetEvent<UnselectObjectEvent>();
                if (selectObjectEvent != null)
                {
                    selectObjectEvent.Publish(null);
                }
            }

            var undoRedoGroup = this._unityContainer.Resolve<IUndoRedoGroup>();
            if (undoRedoGroup != null)
            {
                undoRedoGroup.SetActive(this.UndoRedoStack);
            }

            // Categorization must be set before SelectedObjectModels, since assigning the models
            // is what makes the inspector display them.
            this._selectedObj.CategoryInfo = ProjectSettingPropertyInspectorMetadata.GetCategorization(this._projectService.ProjectSettings, this._selectedObj);
            this._selectedObj.SelectedObjectModels = new ObservableCollection<IPropertyObject> { this._projectService.ProjectSettings };
        }

        /// <summary>
        /// Pastes this instance.
        /// </summary>
        public void Paste()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Searches the specified search text.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        public void Search(string searchText)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Refreshes the UI.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            foreach (var item in this.ModuleData)
            {
                // Null entries are skipped so one bad item does not stop the others from
                // relabelling.
                if (item == null)
                {
                    continue;
                }

                item.UpdateDisplayLabel();
            }

            this.Header = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TITLE_PROJECT");
            // Header's setter raises no notification, so it is raised here explicitly.
            this.OnPropertyChanged(() => this.Header);
        }
    }
}
