namespace Bellero.Modules.Converters.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Microsoft.Practices.Prism.Mvvm;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Tree node for the converter group, labelled as "&lt;localized name&gt; (&lt;count&gt;)".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class ConverterUniverseItem : BindableBase, IUniverseItem
    {
        private string displayLevel;
        private bool isSearchMatch;
        private bool isSelected;
        private ObservableCollection<IUniverseItem> moduleItem;
        private IUniverseItem universeParent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterUniverseItem"/> class.
        /// </summary>
        /// <param name="displayLabel">display label of converter</param>
        /// <param name="moduleItem">converter items</param>
        public ConverterUniverseItem(string displayLabel, ObservableCollection<IUniverseItem> moduleItem = null)
        {
            // Each child gets this node as its UniverseParent so it can walk back up the tree.
            displayLevel = displayLabel;
            this.moduleItem = moduleItem;
            if (moduleItem != null)
            {
                foreach (var item in moduleItem)
                {
                    item.UniverseParent = this;
                }
            }

            this.isSearchMatch = true;
        }

        /// <summary>
        /// Gets or sets children
        /// </summary>
        public ObservableCollection<IUniverseItem> Children
        {
            get { return this.moduleItem; }
            set { this.moduleItem = value; }
        }

        /// <summary>
        /// Gets or sets display label
        /// </summary>
        public string DisplayLabel
        {
            get
            {
                return this.displayLevel;
            }

            set
            {
                this.displayLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether search is matching
        /// </summary>
        public bool IsSearchMatch
        {
            get
            {
                return this.isSearchMatch;
            }

            set
            {
                this.isSearchMatch = value;
                OnPropertyChanged("IsSearchMatch");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is selected or not
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                OnPropertyChanged(() => this.IsSelected);
            }
        }

        /// <summary>
        /// Gets itemImageSource
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                return Modules.Converters.Constants.PackUri.GenericDirectoryIcon;
            }
        }

        /// <summary>
        /// Gets or sets parent
        /// </summary>
        public object Parent { get; set; }

        /// <summary>
        /// Gets or sets the parent node's IUniverseItem
        /// </summary>
        public IUniverseItem UniverseParent
        {
            get
            {
                return this.universeParent;
            }

            set
            {
                this.universeParent = value;
                OnPropertyChanged(() => this.UniverseParent);
            }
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
        /// Update the DisplayLabel of converter universe once culture is changed
        /// </summary>
        public void UpdateDisplayLabel()
        {
            // The label must contain '('; if it does not, IndexOf gives -1 and Substring throws.
            // For example, "Converters (3)" keeps " (3)" and swaps only the prefix.
            int i = this.DisplayLabel.IndexOf('(');
            string countStr = this.DisplayLabel.Substring(i);
            // Falls back to the English text when the localized lookup returns null.
            string udtConvert = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ConverterLocalizationAssembly + "TXT_CONVERTERS_UDTCONVERTERS", null, null) ?? "User-Defined Converter";
            this.DisplayLabel = udtConvert + countStr;
            this.OnPropertyChanged("DisplayLabel");
        }

        /// <summary>
        /// Dispose Object
        /// </summary>
        /// <param name="disposing">flag to indicate whether this object is disposed </param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Parent = null;

                this.Children?.Clear();
            }
        }
    }
}
