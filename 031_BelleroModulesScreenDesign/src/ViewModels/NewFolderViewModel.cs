/*
 * Backs the new folder dialog. It offers four navigation choices, Full, VerticalOnly, Circular and
 * Hover, each paired with its localization key, and selects Full by default. Every change of the
 * selection is mirrored into a NewFolderDialogContext, which the dialog hands back through
 * DialogContext.
 */
using System.Collections.Generic;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Helpers;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class NewFolderViewModel : DialogViewModelBase
    {
        private readonly IList<NavigationSelectionItem> _navigationItems;
        private NavigationSelectionItem _selectedNavigationItem;
        private NewFolderDialogContext _newFolderDialogContext;

        public NewFolderViewModel(string parentFolderName)
        {
            ParentFolderName = parentFolderName;
            _navigationItems = GetNavigationItems();
            // Index 0 is Full, the first entry built by GetNavigationItems, so the context starts
            // out with NavigationType.Full.
            _selectedNavigationItem = _navigationItems[0];
            _newFolderDialogContext = new NewFolderDialogContext
            {
                NavigationType = _selectedNavigationItem.NavigationType
            };
        }

        private static IList<NavigationSelectionItem> GetNavigationItems()
        {
            return new List<NavigationSelectionItem>
            {
                new NavigationSelectionItem(NavigationType.Full, ScreenDesignLocalizationKeys.NavigationLocalizationKeys[NavigationType.Full]),
                new NavigationSelectionItem(NavigationType.VerticalOnly, ScreenDesignLocalizationKeys.NavigationLocalizationKeys[NavigationType.VerticalOnly]),
                new NavigationSelectionItem(NavigationType.Circular, ScreenDesignLocalizationKeys.NavigationLocalizationKeys[NavigationType.Circular]),
                new NavigationSelectionItem(NavigationType.Hover, ScreenDesignLocalizationKeys.NavigationLocalizationKeys[NavigationType.Hover]),
            };
        }

        public IEnumerable<NavigationSelectionItem> NavigationItems => _navigationItems;

        public string ParentFolderName { get; }

        public NavigationSelectionItem SelectedNavigationItem
        {
            get => _selectedNavigationItem;
            set
            {
                // The context is updated only when SetProperty reports a real change, so selecting
                // the same item again does nothing.
                if (SetProperty(ref _selectedNavigationItem, value))
                {
                    _newFolderDialogContext.NavigationType = _selectedNavigationItem.NavigationType;
                }
            }
        }

        public override DialogContext DialogContext
        {
            get => _newFolderDialogContext;
            // The as cast stores null when the given context is not a NewFolderDialogContext.
            protected set => _newFolderDialogContext = value as NewFolderDialogContext;
        }
    }

    public class NavigationSelectionItem
    {
        public NavigationSelectionItem(NavigationType navigationType, string localizationKey)
        {
            NavigationType = navigationType;
            LocalizationKey = localizationKey;
        }

        public string LocalizationKey { get; }

        public NavigationType NavigationType { get; }

        /// <summary>
        /// The text is looked up in the ScreenDesign resource set on every read, so it follows
        /// whichever language is in effect at that moment.
        /// </summary>
        public string Value => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", LocalizationKey);
    }
}
