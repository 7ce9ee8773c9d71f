/*
 * A tree node for the alarm part of the universe tree. Its shown label and icon come from its
 * alarm condition type, and some labels add an alarm count. Child items passed to the constructor
 * get this node as their universe parent. When an attached alarm group reports a changed "Name",
 * the node takes the group name for AlarmGroup and SystemError types, which refreshes the label.
 * Dispose detaches from the group and disposes the child subtree.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using Bellero.Infrastructure.Defines;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Universe;
using Microsoft.Practices.Prism.Mvvm;
using WPFLocalizeExtension.Extensions;
using InfrastructureConstants = Bellero.Infrastructure.Constants;

namespace Bellero.Modules.Alarm.ViewModels
{
    /// <summary>
    /// AlarmUniverseItem
    /// </summary>
    public class AlarmUniverseItem : BindableBase, IUniverseItem, IDisposable
    {
        #region Members

        private int count;
        private bool isSearchMatch;
        private bool isSelected;
        private ObservableCollection<IUniverseItem> moduleItem;
        private string name;
        private ICommonAlarmGroup parent;
        private IUniverseItem universeParent;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="type">Type</param>
        /// <param name="moduleItem">ModuleItem</param>
        public AlarmUniverseItem(string name, AlarmConditionType type, ObservableCollection<IUniverseItem> moduleItem = null)
        {
            this.name = name;
            Type = type;
            this.moduleItem = moduleItem;

            // Only items passed here are linked back to this node; assigning Children later does
            // not set their UniverseParent.
            if (moduleItem != null)
            {
                foreach (IUniverseItem universeItem in moduleItem)
                {
                    universeItem.UniverseParent = this;
                }
            }

            // Starts as a search match, so the node shows until a search sets this to false.
            isSearchMatch = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is used to implement and store tree structure for Universe (or none type tree parts).
        /// </summary>
        public ObservableCollection<IUniverseItem> Children
        {
            // The setter takes the collection as given; it neither re-links the items'
            // UniverseParent nor raises a change notification.
            get => moduleItem;
            set => moduleItem = value;
        }

        /// <summary>
        /// Alarm Count
        /// </summary>
        public int Count
        {
            get => count;
            set
            {
                // The label embeds the count, so a real change notifies DisplayLabel so bound
                // views read the new text; assigning the same value raises nothing.
                if (count != value)
                {
                    count = value;
                    OnPropertyChanged("DisplayLabel");
                }
            }
        }

        /// <summary>
        /// Display Label for tree items.
        ///   In case of Alarm Sub Universe item, display item that connected Alarm count.
        /// </summary>
        public string DisplayLabel
        {
            get
            {
                // Computed on each read from Type, Count and name, so it is always current and
                // needs no stored state.
                string displayLabel = string.Empty;

                switch (Type)
                {
                    // Counted types show a localized caption followed by the count in brackets,
                    // formatted with the invariant culture so the number's format does not vary by
                    // locale.
                    case AlarmConditionType.AllAlarms:
                        displayLabel = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0} ({1})",
                            LocExtension.GetLocalizedValue<string>(InfrastructureConstants.Localization.AlarmLocalizationAssembly + "TXT_ALARM_ALLALARMS"), Count);
                        break;
                    // OperationLog and SystemError show only their localized caption, with no
                    // count.
                    case AlarmConditionType.OperationLog:
                        displayLabel = LocExtension.GetLocalizedValue<string>(InfrastructureConstants.Localization.AlarmLocalizationAssembly + "TXT_ALARM_OPERATIONLOG");
                        break;
                    case AlarmConditionType.SystemError:
                        displayLabel = LocExtension.GetLocalizedValue<string>(InfrastructureConstants.Localization.AlarmLocalizationAssembly + "TXT_ALARM_SYSTEMERROR");
                        break;
                    case AlarmConditionType.BoolAlarm:
                        displayLabel = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", LocExtension.GetLocalizedValue<string>(InfrastructureConstants.Localization.AlarmLocalizationAssembly + "TXT_BOOLALARM"), Count);
                        break;
                    case AlarmConditionType.LevelAlarm:
                        displayLabel = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", LocExtension.GetLocalizedValue<string>(InfrastructureConstants.Localization.AlarmLocalizationAssembly + "TXT_LEVELLALARM"), Count);
                        break;
                    case AlarmConditionType.AlarmGroup:
                        // Groups use their own name rather than a localized caption; a group named
                        // "Line1" with Count 3 shows "Line1 (3)".
                        displayLabel = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, Count);
                        break;
                    default:
                        // Any other type shows just the name.
                        displayLabel = name;
                        break;
                }

                // If a localized lookup returns null, the name is shown instead.
                return displayLabel ?? name;
            }

            // The label is derived, so values assigned here are dropped.
            set { }
        }

        /// <summary>
        /// This indicates wether an item is match to search keyword or not.
        /// </summary>
        public bool IsSearchMatch
        {
            get => isSearchMatch;
            set
            {
                // Unlike Count and Name, this notifies even when the value has not changed.
                isSearchMatch = value;
                OnPropertyChanged("IsSearchMatch");
            }
        }

        /// <summary>
        /// This indicates wether an item is selected or not.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;

            set
            {
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// This represents images that is used in display in tree items.
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                // Each known type maps to its own icon pack URI; any other type gets an empty
                // string, so no image is shown.
                if (Type == AlarmConditionType.AllAlarms)
                {
                    return Constants.PackUri.GenericDirectoryIcon;
                }
                else if (Type == AlarmConditionType.AlarmGroup)
                {
                    return Constants.PackUri.AlarmGroupIcon;
                }
                else if (Type == AlarmConditionType.BoolAlarm)
                {
                    return Constants.PackUri.BoolAlarmIcon;
                }
                else if (Type == AlarmConditionType.LevelAlarm)
                {
                    return Constants.PackUri.LevelAlarmIcon;
                }
                else if (Type == AlarmConditionType.OperationLog)
                {
                    return Constants.PackUri.OperationLogIcon;
                }
                else if (Type == AlarmConditionType.SystemError)
                {
                    return Constants.PackUri.SystemErrorGroupIcon;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                // Assigning an equal name raises nothing, which keeps group renames that change
                // nothing from refreshing the label again.
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("DisplayLabel");
                }
            }
        }

        /// <summary>
        /// Parent
        /// </summary>
        public ICommonAlarmGroup Parent
        {
            get => parent;
            set
            {
                // The handler is moved from the old group to the new one, so only the current
                // group can rename this node. Setting the same group again still leaves a single
                // subscription, because it is removed before it is added back.
                if (parent != null)
                {
                    parent.PropertyChanged -= this.OnParentPropertyChanged;
                }

                parent = value;

                if (parent != null)
                {
                    parent.PropertyChanged += this.OnParentPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Alarm Type
        /// </summary>
        public AlarmConditionType Type { get; }

        /// <summary>
        /// UniverseParent
        /// </summary>
        public IUniverseItem UniverseParent
        {
            get => universeParent;
            set
            {
                universeParent = value;
                OnPropertyChanged(() => UniverseParent);
            }
        }

        #endregion

        /// <summary>
        /// Refresh the display label.
        /// </summary>
        public void UpdateDisplayLabel()
        {
            // Lets callers force a re-read of the label, for example after Count or the localized
            // text has changed elsewhere.
            OnPropertyChanged("DisplayLabel");
        }

        /// <summary>
        /// Subscribe AlarmGroup's property notification to alarm subuniverse display name refresh
        /// </summary>
        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Name" notifications matter; other group property changes are ignored.
            if (e.PropertyName == "Name")
            {
                if (Type == AlarmConditionType.AlarmGroup || Type == AlarmConditionType.SystemError)
                {
                    // Goes through the Name setter, so the label refreshes only when the group
                    // name really differs. For SystemError the label uses the localized caption,
                    // so the new name shows only where that lookup returns null.
                    Name = Parent.GroupName;
                }
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Release parent links and dispose children.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Only the managed links held by this node are released here.
            if (disposing)
            {
                if (Parent != null)
                {
                    Parent.PropertyChanged -= this.OnParentPropertyChanged;
                    // Clearing through the property also runs its setter, which leaves no handler
                    // on the group.
                    Parent = null;
                }

                // Set through the field, so no UniverseParent change notification is raised while
                // tearing down.
                universeParent = null;

                // Each disposable child is disposed in turn, so disposing a root node releases the
                // whole subtree beneath it. Children that are not IDisposable are just dropped.
                if (Children != null)
                {
                    foreach (IUniverseItem child in Children)
                    {
                        (child as IDisposable)?.Dispose();
                    }

                    // Leaves the node with no children; a second Dispose call finds nothing left
                    // to release.
                    Children = null;
                }
            }
        }
    }
}
