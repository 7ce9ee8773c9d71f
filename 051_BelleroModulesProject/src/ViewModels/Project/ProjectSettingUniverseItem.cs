namespace Bellero.Modules.Project.ViewModels.Project
{
    using System.Collections.ObjectModel;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.Infrastructure.Constants;
    using Bellero.Modules.Project.Services;
    using Microsoft.Practices.Prism.Mvvm;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// ProjectSettingUniverseItem
    /// </summary>
    public sealed class ProjectSettingUniverseItem : BindableBase, IUniverseItem
    {
        /// <summary>
        /// The is selected
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// The is search match
        /// </summary>
        private bool isSearchMatch = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSettingUniverseItem" /> class.
        /// </summary>
        public ProjectSettingUniverseItem()
        {
            // Children is created once and has no setter, so it is never null; this item has no
            // children added here.
            this.Children = new ObservableCollection<IUniverseItem>();
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public ObservableCollection<IUniverseItem> Children { get; }

        /// <summary>
        /// Gets or sets the display label.
        /// </summary>
        /// <value>
        /// The display label.
        /// </value>
        public string DisplayLabel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is search match.
        /// </summary>
        /// <value><c>true</c> if this instance is search match; otherwise, <c>false</c>.</value>
        public bool IsSearchMatch
        {
            get
            {
                return this.isSearchMatch;
            }

            set
            {
                // SetProperty raises change notification only when the value actually differs.
                this.SetProperty(ref this.isSearchMatch, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.SetProperty(ref this.isSelected, value);
            }
        }

        /// <summary>
        /// item Image SourceAddress
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                // A resource key for the icon, not a file path.
                return "SecuritySetting";
            }
        }

        /// <summary>
        /// Gets or sets the item linkage.
        /// </summary>
        /// <value>
        /// The item linkage.
        /// </value>
        public IUniverseItem UniverseParent { get; set; }

        /// <summary>
        /// Updates the display label.
        /// </summary>
        public void UpdateDisplayLabel()
        {
            // Called on language change so the tree label follows the current culture;
            // DisplayLabel is an auto property, so notification is raised by hand.
            this.DisplayLabel = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TITLE_SETTINGS");
            this.OnPropertyChanged("DisplayLabel");
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
        }
    }
}
