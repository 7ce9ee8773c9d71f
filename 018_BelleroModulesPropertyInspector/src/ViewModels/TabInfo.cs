/*
 * Describes the inspector's tabs. Each TabInfo fixes its type and localization key at construction
 * and carries icon settings that can change afterwards. First- and second-level tabs take their
 * key from TabHelper, and a first-level tab owns its second-level children.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Bellero.Core;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.PropertyInspector.ViewModels
{
    public class TabInfo : BindableBase
    {
        public PropertyTabType TabType { get; }

        public string DisplayNameLocalizationKey { get; }

        public string IconName { get; set; }

        /// <summary>
        /// The icon size defaults to 26 and the display name is shown unless a factory overrides
        /// them.
        /// </summary>
        public double IconSize { get; set; } = 26;

        public bool UseAlternateIconFont { get; set; }

        public bool ShowDisplayName { get; set; } = true;

        public TabInfo(PropertyTabType tabType, string displayNameLocalizationKey)
        {
            TabType = tabType;
            DisplayNameLocalizationKey = displayNameLocalizationKey;
        }
    }

    public class FirstLevelTabInfo : TabInfo
    {
        /// <summary>
        /// SortedList keeps children ordered by SecondLevelCategory value, not by insertion order.
        /// </summary>
        private readonly SortedList<SecondLevelCategory, SecondLevelTabInfo> _children = new SortedList<SecondLevelCategory, SecondLevelTabInfo>();

        public FirstLevelTabInfo(FirstLevelCategory category) 
            : base(PropertyTabType.FirstLevel, TabHelper.GetLocalizationKey(category))
        {
            Category = category;
        }

        public FirstLevelCategory Category { get; }

        /// <summary>
        /// Live read-only view of the sorted values: it reflects later TryAdd calls and throws
        /// NotSupportedException if modified.
        /// </summary>
        public IList<SecondLevelTabInfo> Children => _children.Values;

        /// <summary>
        /// Returns the existing child for the category or creates and stores one, so repeated calls
        /// yield the same instance.
        /// </summary>
        public SecondLevelTabInfo TryAdd(SecondLevelCategory category)
        {
            if (_children.TryGetValue(category, out var info))
            {
                return info;
            }

            info = TabHelper.CreateSecondLevelTabInfo(category);
            _children.Add(category, info);
            return info;
        }
    }

    public class SecondLevelTabInfo : TabInfo
    {
        public SecondLevelCategory Category { get; }

        public SecondLevelTabInfo(SecondLevelCategory category) 
            : base(PropertyTabType.SecondLevel, TabHelper.GetLocalizationKey(category))
        {
            Category = category;
        }
    }
}
