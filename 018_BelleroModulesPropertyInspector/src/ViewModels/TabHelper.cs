/*
 * Maps first- and second-level property categories to localization keys and builds the TabInfo
 * objects for the category, binding, favorites, all-properties and search-result tabs.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.PropertyInspector.ViewModels
{
    internal static class TabHelper
    {
        /// <summary>
        /// A category missing from either map falls back to its enum name. FirstLevelCategory.Basic
        /// and SecondLevelCategory.Basic share the TAB_BASIC key.
        /// </summary>
        private static readonly Dictionary<FirstLevelCategory, string> FirstLevelCategoryLocalizationMap = new Dictionary<FirstLevelCategory, string>
        {
            {FirstLevelCategory.Advanced, "TAB_ADVANCED" },
            {FirstLevelCategory.Basic, "TAB_BASIC" },
            {FirstLevelCategory.Function, "TAB_FUNCTION" },
            {FirstLevelCategory.Shape, "TAB_SHAPE" },
        };

        private static readonly Dictionary<SecondLevelCategory, string> SecondCategoryLocalizationMap = new Dictionary<SecondLevelCategory, string>
        {
            { SecondLevelCategory.DataAccess, "TAB_DATAACCESS"},
            { SecondLevelCategory.Detail, "TAB_DETAIL"},
            { SecondLevelCategory.Options, "TAB_OPTIONS"},
            { SecondLevelCategory.Settings, "TAB_SETTINGS"},
            { SecondLevelCategory.Size, "TAB_SIZELOCATION"},
            { SecondLevelCategory.Text, "TAB_TEXT"},
            { SecondLevelCategory.Touch, "TAB_TOUCH"},
            { SecondLevelCategory.Basic, "TAB_BASIC"},
        };

        internal static string GetLocalizationKey(FirstLevelCategory category)
        {
            // A missing key gives null, which ?? replaces with the enum name, so callers always
            // get a non-null key.
            return FirstLevelCategoryLocalizationMap.GetValueOrDefault(category) ?? category.ToString();
        }
        
        internal static string GetLocalizationKey(SecondLevelCategory category)
        {
            return SecondCategoryLocalizationMap.GetValueOrDefault(category) ?? category.ToString();
        }

        /// <summary>
        /// Each factory call returns a new instance; nothing is cached.
        /// </summary>
        public static FirstLevelTabInfo CreateFirstLevelTabInfo(FirstLevelCategory category)
        {
            return new FirstLevelTabInfo(category);
        }

        public static SecondLevelTabInfo CreateSecondLevelTabInfo(SecondLevelCategory category)
        {
            return new SecondLevelTabInfo(category);
        }

        public static TabInfo CreateBindingTabInfo()
        {
            // Icon-only tab: the glyph comes from the alternate icon font at size 22 instead of
            // the default 26, and the display name is hidden.
            return new TabInfo(PropertyTabType.Binding, "TAB_BINDINGS")
            {
                IconSize = 22,
                IconName = "\ue167",
                ShowDisplayName = false,
                UseAlternateIconFont = true,
            };
        }

        public static TabInfo CreateFavoritesTabInfo()
        {
            // Also icon-only, but with a named icon at the default size in the regular font.
            return new TabInfo(PropertyTabType.Favorites, "TAB_FAVORITE")
            {
                IconName = "favourite_insert",
                ShowDisplayName = false,
            };
        }

        /// <summary>
        /// Text tabs keep the default icon settings and show their display name.
        /// </summary>
        public static TabInfo CreateAllPropertiesTabInfo()
        {
            return new TabInfo(PropertyTabType.All, "TAB_ALLPROPERTIES");
        }

        public static TabInfo CreateSearchResultsTabInfo()
        {
            return new TabInfo(PropertyTabType.SearchResults, "TAB_SEARCHRESULTS");
        }
    }
}
