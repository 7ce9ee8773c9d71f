using System;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Constants;

using Microsoft.Practices.Prism.Mvvm;
using System.Linq.Expressions;
using WPFLocalizeExtension.Extensions;
using PackUri = Bellero.Modules.UserManagement.Constants.PackUri;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// This is the Universe Item model.
    /// </summary>
    public class UserManagementUniverseItem : BindableBase, IUniverseItem
    {
        #region Variables

        private int count;
        private string displayLabel;
        private bool isSearchMatch;
        private bool isSelected;
        private ObservableCollection<IUniverseItem> moduleItem;
        private IUserGroup parent;
        private IUniverseItem universeParent;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementUniverseItem" /> class.
        /// </summary>
        /// <param name="displayLabel">The display lable.</param>
        /// <param name="moduleItem">The module item.</param>
        public UserManagementUniverseItem(
          string displayLabel,
          UserGroupConditionType type,
          ObservableCollection<IUniverseItem> moduleItem = null)
        {
            this.displayLabel = displayLabel;
            this.Type = type;
            // The given collection is kept, not copied, and each child gets this item as its
            // universe parent.
            this.moduleItem = moduleItem;
            if (moduleItem != null)
            {
                foreach (IUniverseItem item in moduleItem)
                    item.UniverseParent = this;
            }
            // Items start as matching so that they are visible before any search runs.
            isSearchMatch = true;
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Gets or sets Children for the Treeview.
        /// </summary>
        /// <value>The Children for the Treeview.</value>
        public ObservableCollection<IUniverseItem> Children
        {
            get
            {
                return moduleItem;
            }
            set
            {
                // Children set through this property do not get their UniverseParent assigned,
                // unlike those given to the constructor.
                moduleItem = value;
            }
        }

        /// <summary>
        /// Gets or sets Count.
        /// </summary>
        /// <value>Count.</value>
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                if (count != value)
                {
                    count = value;
                    // Count only raises DisplayLabel, which lets a label binding that includes the
                    // count refresh; no Count notification is sent.
                    OnPropertyChanged("DisplayLabel");
                }
            }
        }

        /// <summary>
        /// Gets or sets DisplayLabel.
        /// </summary>
        /// <value>DisplayLabel.</value>
        public string DisplayLabel
        {
            get
            {
                return displayLabel;
            }
            set
            {
                displayLabel = value;
                OnPropertyChanged(() => DisplayLabel);
            }
        }

        /// <summary>
        /// Gets or sets IsSearchMatch.
        /// </summary>
        /// <value><c>true</c> if this instance is search match; otherwise, <c>false</c>.</value>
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

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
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
        /// Gets the item image source.
        /// </summary>
        /// <value>The item image source.</value>
        public string ItemImageSource
        {
            get
            {
               
                // Any type other than All, Settings or UserGroup gets an empty image source.
                if (this.Type == UserGroupConditionType.All)
                    return PackUri.AllUserIcon;
                else if (this.Type == UserGroupConditionType.Settings)
                    return PackUri.SecuritySettingIcon;
                 else if (this.Type == UserGroupConditionType.UserGroup)
                    return PackUri.UserGroupIcon;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets Parent.
        /// </summary>
        /// <value>Parent.</value>
        public IUserGroup Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Gets Type.
        /// </summary>
        /// <value>Type.</value>
        public UserGroupConditionType Type { get; }

        /// <summary>
        /// Gets or sets UniverseParent.
        /// </summary>
        /// <value>UniverseParent.</value>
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

        #region IDisposable Support

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Update Display label based on localization.
        /// </summary>
        public void UpdateDisplayLabel()
        {
            // Only the Settings item is relabelled from resources; other items keep their label
            // and get only a refresh notification.
            if (Type == UserGroupConditionType.Settings)
            {
                // The key is prefixed with the localization assembly name so that
                // WPFLocalizeExtension looks it up in that assembly's resources.
                DisplayLabel = LocExtension.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly + "TXT_USERMANAGEMENT_SETTINGS");
            }

            OnPropertyChanged("DisplayLabel");
        }


        /// <summary>
        /// Implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">Dispose.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the parent links breaks references in both directions, so the tree can
                // be collected.
                Parent = null;
                UniverseParent = null;

                if (Children != null)
                {
                    // Children that are not IDisposable are skipped; the collection is then
                    // cleared and released, so a second Dispose does nothing here.
                    foreach (IUniverseItem item in moduleItem)
                        (item as IDisposable)?.Dispose();

                    moduleItem.Clear();
                    moduleItem = null;
                }
            }
        }

        #endregion
    }
}
