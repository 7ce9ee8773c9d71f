#region Namespaces
using System;
using System.Collections.ObjectModel;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.Infrastructure.Defines;
using WPFLocalizeExtension.Extensions;
using Bellero.Modules.Variables.Constants;
#endregion

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// VariableUniverseItem view Model
    /// </summary>
    /// <seealso cref="Microsoft.Practices.Prism.Mvvm.BindableBase" />
    /// <seealso cref="Bellero.Infrastructure.Interfaces.Variables.IVariableUniverseItem" />
    public class VariableUniverseItem : BindableBase, IVariableUniverseItem, IUniverseItem, IDisposable
    {
        #region Data members

        private string displayLevel;

        private bool isSearchMatch;

        private bool isSelected;

        private ObservableCollection<IUniverseItem> moduleItem;

        private IVariableFolder parent;

        private string symbolFolderName;

        private IUniverseItem universeParent;

        private VariableUniverseItems itemType = VariableUniverseItems.UnKnownItems;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableUniverseItem"/> class.
        /// </summary>
        /// <param name="displayLabel">The display label.</param>
        /// <param name="moduleItem">The module item.</param>
        /// <param name="type">The type.</param>
        public VariableUniverseItem(string displayLabel, ObservableCollection<IUniverseItem> moduleItem = null, VariableUniverseItems type = VariableUniverseItems.UnKnownItems)
        {
            itemType = type;

            displayLevel = displayLabel;

            this.moduleItem = moduleItem;

            if (moduleItem != null)
            {
                // The constructor claims each child by pointing its UniverseParent at this item.
                // Only the children present now are claimed. Items added to the collection later,
                // or a collection assigned through Children, get no parent set here.
                foreach (var item in moduleItem)
                {
                    item.UniverseParent = this;
                }
            }

            // A new item counts as a search match so it shows before any search has run.
            isSearchMatch = true;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the universe hierarchy children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public ObservableCollection<IUniverseItem> Children
        {
            get
            {
                return moduleItem;
            }

            set
            {
                // The new collection's items keep whatever UniverseParent they had, and no change
                // notification is raised.
                moduleItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the label of universe hierarchy.
        /// </summary>
        /// <value>
        /// The display label.
        /// </value>
        public string DisplayLabel
        {
            get
            {
                return displayLevel;
            }

            set
            {
                displayLevel = value;
                OnPropertyChanged(() => DisplayLabel);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is search match].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is search match]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSearchMatch
        {
            get
            {
                return isSearchMatch;
            }

            set
            {
                isSearchMatch = value;
                // This setter raises the change by its string name, while the other setters use an
                // expression. Renaming the property needs this literal changed as well.
                OnPropertyChanged("IsSearchMatch");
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
                return isSelected;
            }

            set
            {
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Gets the image for the variable universe items dynamically
        /// </summary>
        /// <value>
        /// The item image source.
        /// </value>
        public string ItemImageSource
        {
            get
            {
                // Folder and UnKnownItems both use the generic directory icon, which is also the
                // fallback for any other value.
                if (ItemType == VariableUniverseItems.Folder)
                {
                    return PackUri.GenericDirectoryIcon;
                }

                if (ItemType == VariableUniverseItems.Array)
                {
                    return PackUri.Array;
                }

                if (ItemType == VariableUniverseItems.Structure)
                {
                    return PackUri.Structure;
                }

                if (ItemType == VariableUniverseItems.SymbolLink)
                {
                    return PackUri.SymbolLink;
                }

                if (ItemType == VariableUniverseItems.UDT)
                {
                    return PackUri.UDT;
                }

                return PackUri.GenericDirectoryIcon;
            }
        }

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <value>
        /// The type of the item.
        /// </value>
        public VariableUniverseItems ItemType
        {
            get
            {
                return itemType;
            }
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public IVariableFolder Parent
        {
            get
            {
                return parent;
            }

            set
            {
                // Parent and SymbolFolderName raise no change notification, so bindings to them do
                // not refresh when they are set.
                parent = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the symbol folder.
        /// </summary>
        /// <value>
        /// The name of the symbol folder.
        /// </value>
        public string SymbolFolderName
        {
            get
            {
                return symbolFolderName;
            }

            set
            {
                symbolFolderName = value;
            }
        }

        /// <summary>
        /// Gets or sets the universe parent.
        /// </summary>
        /// <value>
        /// The universe parent.
        /// </value>
        public IUniverseItem UniverseParent
        {
            get
            {
                return universeParent;
            }

            set
            {
                universeParent = value;
                OnPropertyChanged(() => UniverseParent);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Performs the tasks which are related to Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared on this type, so this call only matters to a derived type
            // that adds one.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Updates the display label.
        /// </summary>
        public void UpdateDisplayLabel()
        {
            string displayLabelName = null;
            // Each known type takes its text from the variable localization resources. The key is
            // the assembly prefix joined to a fixed resource name.
            switch (ItemType)
            {
                case VariableUniverseItems.Folder:
                    displayLabelName = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "TXT_VARIABLES_ALLFOLDERS", null, null);
                    break;
                case VariableUniverseItems.Array:
                    displayLabelName = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "ARRAY", null, null);
                    break;
                case VariableUniverseItems.Structure:
                    displayLabelName = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "STRUCTURE", null, null);
                    break;
                case VariableUniverseItems.SymbolLink:
                    displayLabelName = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "SYMBOL_LINK", null, null);
                    break;
                case VariableUniverseItems.UDT:
                    displayLabelName = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "ALL_UDT_ITEM", null, null);
                    break;
                case VariableUniverseItems.UnKnownItems:
                    break;
            }

            // UnKnownItems and any value not listed in the switch leave the label as it is, so
            // such items keep the label passed to the constructor.
            if (displayLabelName != null)
            {
                // The count is read from DisplayLabel before the new value is assigned, because
                // the right-hand side is evaluated first. If the label were set before that read,
                // the count would be lost.
                DisplayLabel = displayLabelName + GetCountString();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Dispose for the given flag.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        private void Dispose(bool disposing)
        {
            // The flag is false only on a finalizer path. This type defines no finalizer, so the
            // public Dispose is the only caller, and it always passes true.
            if (disposing)
            {
                // Only Parent is dropped. UniverseParent and the children's links back to this
                // item stay in place.
                Parent = null;
                if (moduleItem != null)
                {
                    // The shared collection is cleared in place. Whoever passed it to the
                    // constructor also sees it empty, and the children are not disposed here.
                    moduleItem.Clear();
                    moduleItem = null;
                }
            }
        }

        /// <summary>
        /// Gets the count string.
        /// </summary>
        /// <returns>Count of folder</returns>
        private string GetCountString()
        {
                // Recovers the suffix that starts at the last " (" in the current label, so
                // UpdateDisplayLabel keeps the count when the text is swapped for a new language.
                // Example: for "Folders (12)" the result is " (12)". A label without " (" gives an
                // empty string, so no count survives. If DisplayLabel is null, this call throws.
                int startPosition = DisplayLabel.LastIndexOf(" (", StringComparison.CurrentCulture);
            if (startPosition == -1)
            {
                return string.Empty;
            }
            else
            { 
                return (DisplayLabel.Substring(startPosition));
            }
        }

        #endregion
    }
}
