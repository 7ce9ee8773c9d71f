/*
 * A single navigator tree node, labelled as the all-languages entry. It can hold child items and
 * links each of them back to itself through UniverseParent. UpdateDisplayLabel reloads the
 * localized label and raises its change notification. Dispose clears Parent, disposes any child
 * that implements IDisposable, and empties the child collection.
 */
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Modules.LanguageTable.Constants;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using WPFLocalizeExtension.Extensions;
namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>
    /// Implement Language Table universe Item
    /// </summary>
    public class LanguageTableUniverseItem : BindableBase, IUniverseItem, IDisposable
    {
        private string displayLevel;
        private bool isSearchMatch;
        private bool isSelected;
        private ObservableCollection<IUniverseItem> moduleItem;
        private IUniverseItem universeParent;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTableUniverseItem" /> class.
        /// </summary>
        /// <param name="displayLabel">The display label.</param>
        /// <param name="moduleItem">The registered Modules.</param>
        public LanguageTableUniverseItem(string displayLabel, ObservableCollection<IUniverseItem> moduleItem = null)
        {
            // The field is named displayLevel but holds the label text.
            displayLevel = displayLabel;
            this.moduleItem = moduleItem;
            if (moduleItem != null)
            {
                foreach (IUniverseItem child in moduleItem)
                {
                    // Only the children present at construction are linked. Items added later, or
                    // a collection assigned through Children, are not reparented.
                    child.UniverseParent = this;
                }
            }

            // Defaults to true until a search sets it.
            isSearchMatch = true;
        }

        /// <inheritdoc />
        public ObservableCollection<IUniverseItem> Children
        {
            get
            {
                return moduleItem;
            }

            set
            {
                // Raises no change notification.
                moduleItem = value;
            }
        }

        /// <inheritdoc />
        public string DisplayLabel
        {
            get
            {
                return displayLevel;
            }

            set
            {
                // Raises no change notification itself, so UpdateDisplayLabel raises one
                // explicitly.
                displayLevel = value;
            }
        }

        /// <inheritdoc />
        public bool IsSearchMatch
        {
            get
            {
                return isSearchMatch;
            }

            set
            {
                isSearchMatch = value;
                OnPropertyChanged("IsSearchMatch");
            }
        }

        /// <inheritdoc />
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
        /// Gets pack URI for image.
        /// </summary>
        /// <value>The item image source.</value>
        public string ItemImageSource
        {
            get
            {
                // Fixed icon, whatever the item's state.
                return PackUri.GenericDirectoryIcon;
            }
        }

        /// <inheritdoc />
        public object Parent { get; set; }

        /// <summary>
        /// Gets or sets the parent item.
        /// </summary>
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

        #region IDiposable member

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared in this class.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Updates the display label.
        /// </summary>
        public void UpdateDisplayLabel()
        {
            DisplayLabel = LocExtension.GetLocalizedValue<string>(Localization.LanguageLocalizationAssembly + "TXT_LANGUAGE_ALLLANGUAGES");
            OnPropertyChanged("DisplayLabel");
        }

        /// <summary>
        /// Disposes children once universe item is deleted.
        /// </summary>
        /// <param name="disposing">The flag for releasing unmanaged resource.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // UniverseParent is not cleared here, only Parent.
                Parent = null;
                if (moduleItem != null)
                {
                    foreach (IUniverseItem item in moduleItem)
                    {
                        (item as IDisposable)?.Dispose();
                    }

                    // Children are disposed before the collection is emptied, so the node holds no
                    // references to them afterwards.
                    moduleItem.Clear();
                }
            }
        }
    }
}
