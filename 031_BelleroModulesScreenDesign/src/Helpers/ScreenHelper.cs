using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Modules.ScreenDesign.Views;

using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Scripting;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>
    /// Common class for holding methods to manipulate Screen Design tree
    /// </summary>
    public static class ScreenHelper
    {
        public static IList<LayoutSelectionItem> GetLayoutItems()
        {
            return new List<LayoutSelectionItem>
            {
                new LayoutSelectionItem(LayoutType.Canvas, "CANVAS"),
                new LayoutSelectionItem(LayoutType.ScrollCanvas, "SCROLLCANVAS"),
                new LayoutSelectionItem(LayoutType.ZoomCanvas, "ZOOMCANVAS"),
                new LayoutSelectionItem(LayoutType.ViewBox, "ViewBox"),
                new LayoutSelectionItem(LayoutType.Grid, "GRID"),
                new LayoutSelectionItem(LayoutType.ScrollGrid, "SCROLLGRID"),
                new LayoutSelectionItem(LayoutType.DockPanel, "DOCKPANEL"),
                new LayoutSelectionItem(LayoutType.StackPanel, "STACKPANEL"),
                new LayoutSelectionItem(LayoutType.UniformGrid, "UNIFORMGRID")
            };
        }

        /// <summary>
        /// Gets the target explorer item to be moved
        /// </summary>
        /// <param name="source">The source explorer item</param>
        /// <param name="isMoveDown">A value whether to move downwards or upwards</param>
        /// <returns>Target explorer item with value for IsMoveTargetAfter property</returns>
        internal static MoveTargetInfo GetTargetExplorerItemForMove([NotNull] ExplorerItemBase source, bool isMoveDown)
        {
            // A null source is a caller error and throws, while every other unmovable case returns
            // null so the caller can simply skip the move.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Only screen design items have a move rule, and any other explorer item yields null.
            var explorerItem = source as IScreenDesignExplorerItem;

            if (explorerItem == null)
            {
                return null;
            }

            // Roots have no parent and so cannot move; null tells the caller there is nothing to
            // do.
            var parent = source.Parent as ExplorerItemBase;
            if (parent == null)
            {
                return null;
            }

            switch (explorerItem.ScreenDesignExplorerItemType)
            {
                // Screens and folders get a bare target that always has IsMoveAfterTarget true, so
                // the item lands after whatever target is found.
                case ScreenDesignExplorerItemType.Screen:
                case ScreenDesignExplorerItemType.Folder:
                {
                    var target = isMoveDown ? GetNextItem(source, parent) : GetPreviousItem(source, parent);
                    return new MoveTargetInfo(target);
                }

                // Content items carry their own before/after flag, because moving into an empty
                // content folder or to the top of a parent needs "before".
                case ScreenDesignExplorerItemType.Content:
                case ScreenDesignExplorerItemType.ContentFolder:
                {
                    if (!isMoveDown)
                    {
                        return GetContentPreviousItem(source, parent);
                    }

                    return GetContentNextItem(source, parent);
                }
            }

            // Any other item type, such as master screens, keypads or scripts, has no move rule
            // and yields null.
            return null;
        }

        /// <summary>
        /// Gets the explorer item which is the previous sibling item to be used for move up
        /// </summary>
        /// <param name="source">The source explorer item</param>
        /// <param name="parent">The parent explorer item</param>
        /// <returns>Target explorer item</returns>
        private static ExplorerItemBase GetPreviousItem(ExplorerItemBase source, ExplorerItemBase parent)
        {
            // An index of -1 means the tree and the source disagree, so no move is computed.
            int itemIndex = parent.Children.IndexOf(source);
            if (itemIndex == -1)
            {
                return null;
            }

            // Null at index 0 leaves the caller to place the item first in the parent.
            if (itemIndex <= 0 || parent.Children.Count <= 1)
            {
                //By this item will be placed in parent before 1st index.
                return null;
            }

            var previousItem = parent.Children[itemIndex - 1];

            // A screen moving up past a folder drops into that folder as its last child; a folder
            // only does so when it has no subfolders and is not directly under the screens root.
            if (previousItem is FolderExplorerItem folder)
            {
                if (source is FolderExplorerItem sourceFolder)
                {
                    // Folders that hold subfolders, or that sit directly under the screens root,
                    // step over the previous folder instead of nesting into it, which keeps the
                    // folder depth from growing.
                    if (sourceFolder.Children.Any(x => x is FolderExplorerItem) || parent.Parent is ScreensFolderExplorerItem)
                    {
                        // Here actual grandparent position of source will be last index but including folder will not be user friendly,
                        // as it has to go up by one index and to inner last index of folder
                        return itemIndex - 2 <= -1 ? parent : parent.Children[itemIndex - 2];
                    }
                }

                // An empty previous folder has no last child, so the item steps over it instead.
                if (folder.Children.Count <= 0)
                {
                    return itemIndex - 2 <= -1 ? parent : parent.Children[itemIndex - 2];
                }

                return folder.Children.Last();
            }

            // Nothing may be placed above the master screen, so the item leaves its parent and
            // goes after the parent's previous sibling in the grandparent.
            if (previousItem is MasterScreenExplorerItem)
            {
                var gParent = (ExplorerItemBase)parent.Parent;
                int gParentItemIndex = gParent.Children.IndexOf(parent);
                if (gParentItemIndex == -1)
                {
                    return null;
                }

                //By this item will be placed in first position in screens folder after mastercreen.
                if (gParentItemIndex == 0 && gParent is ScreensFolderExplorerItem)
                {
                    return gParent;
                }

                if (gParentItemIndex <= 0 || gParent.Children.Count <= 1)
                {
                    //By this item will be placed in gParent before 1st index.
                    return null;
                }

                return gParent.Children[gParentItemIndex - 1];
            }

            // Insertion is always "after target", so moving up one slot means targeting the item
            // two places back; at index 1 that is index -1, and the parent itself stands in for
            // "first child".
            return itemIndex - 2 <= -1 ? parent : parent.Children[itemIndex - 2];
        }

        /// <summary>
        /// Gets the explorer item which is the previous sibling item to be used for move up
        /// </summary>
        /// <param name="source">The source explorer item</param>
        /// <param name="parent">The parent explorer item</param>
        /// <returns>Target explorer item</returns>
        private static MoveTargetInfo GetContentPreviousItem(ExplorerItemBase source, ExplorerItemBase parent)
        {
            int itemIndex = parent.Children.IndexOf(source);
            if (itemIndex == -1)
            {
                return null;
            }

            // A first child can only move up by leaving its content folder, landing after the
            // folder's previous sibling or at the top of the contents root.
            if (itemIndex == 0)
            {
                //Move as 1st child
                if (parent is ContentFolderExplorerItem)
                {
                    var scriptGrandParent = (ExplorerItemBase)parent.Parent;
                    int scriptParentPosition = scriptGrandParent.Children.IndexOf(parent);
                    if (scriptParentPosition == -1)
                    {
                        return null;
                    }

                    switch (scriptParentPosition)
                    {
                        case 0:
                            {
                                // At position 0 only the contents root is a valid host, giving
                                // first-child placement; any other grandparent yields null.
                                return scriptGrandParent is ContentsFolderExplorerItem ? new MoveTargetInfo(scriptGrandParent) : null;
                            }

                        default: //any index above 0:
                            {
                                return new MoveTargetInfo(scriptGrandParent.Children.ElementAt(scriptParentPosition - 1));
                            }
                    }
                }

                return null;
            }

            var previousItem = parent.Children[itemIndex - 1];
            // A content item moving up past a content folder enters it: after its last child, or
            // before the folder itself when the folder is empty.
            if (previousItem is ContentFolderExplorerItem folder && source is ContentExplorerItem)
            {
                //Here actual grandparent position of source will be last index but including folder will not be user friendly,
                //as it has to go up by one index and to inner last index of folder
                return folder.Children.Count <= 0
                           ? new MoveTargetInfo(previousItem, false)
                           : new MoveTargetInfo(folder.Children.Last());
            }

            // Example: at index 1 the target is the parent with IsMoveAfterTarget false; at index
            // 3 the target is child 1, and the item is placed after it.
            return itemIndex - 2 <= -1 ? new MoveTargetInfo(parent, false) : new MoveTargetInfo(parent.Children[itemIndex - 2]);
        }

        /// <summary>
        /// Gets the explorer item which is the next sibling item to be used for move down
        /// </summary>
        /// <param name="currentItem">The current explorer item</param>
        /// <param name="parent">The parent explorer item</param>
        /// <returns>Target explorer item</returns>
        private static ExplorerItemBase GetNextItem(ExplorerItemBase currentItem, ExplorerItemBase parent)
        {
            int itemIndex = parent.Children.IndexOf(currentItem);
            if (itemIndex == -1)
            {
                return null;
            }

            // A last child inside a folder moves out and goes right after that folder in the
            // grandparent.
            int parentLastIndex = parent.Children.Count - 1;
            if (itemIndex == parentLastIndex)
            {
                //IScreenDesignExplorerItem is last child in parent.
                if (parent is FolderExplorerItem)
                {
                    //Here actual grandparent position of source will be first index but including folder will not be user friendly,
                    //as it has to go down by one index to first index in folder.
                    return parent;
                }

                return null;
            }

            var nextItem = parent.Children[itemIndex + 1];
            // Moving down into a folder targets its first child, so the item lands in second
            // place. A folder that holds subfolders, or sits directly under the screens root, goes
            // after the whole folder instead.
            if (nextItem is FolderExplorerItem folder)
            {
                if (currentItem is FolderExplorerItem sourceFolder && (sourceFolder.Children.Any(x => x is FolderExplorerItem) || parent.Parent is ScreensFolderExplorerItem))
                {
                    return nextItem;
                }

                // An empty next folder has no first child, so the item goes after the folder.
                return folder.Children.Count > 0 ? folder.Children[0] : nextItem;
            }

            return nextItem;
        }

        /// <summary>
        /// Gets the explorer item which is the next sibling item to be used for move down
        /// </summary>
        /// <param name="currentItem">The current explorer item</param>
        /// <param name="parent">The parent explorer item</param>
        /// <returns>Target explorer item</returns>
        private static MoveTargetInfo GetContentNextItem(ExplorerItemBase currentItem, ExplorerItemBase parent)
        {
            int itemIndex = parent.Children.IndexOf(currentItem);
            if (itemIndex == -1)
            {
                return null;
            }

            int parentLastIndex = parent.Children.Count - 1;
            if (itemIndex == parentLastIndex)
            {
                //IScreenDesignExplorerItem is last child in parent.
                if (parent is ContentFolderExplorerItem)
                {
                    //Here actual grandparent position of source will be first index but including folder will not be user friendly,
                    //as it has to go down by one index to first index in folder.
                    return new MoveTargetInfo(parent);
                }

                return null;
            }

            var nextItem = parent.Children[itemIndex + 1];
            // Content swaps with the next content item by going after it.
            if (nextItem is ContentExplorerItem item)
            {
                return new MoveTargetInfo(item);
            }

            if (nextItem is ContentFolderExplorerItem)
            {
                // A content folder steps over the next folder, while a content item enters it as
                // its first entry, placed before the folder's contents.
                return currentItem is ContentFolderExplorerItem ? new MoveTargetInfo(nextItem) : new MoveTargetInfo(nextItem, false);
            }

            return null;
        }

        /// <summary>
        /// Gets new panel dialog info
        /// </summary>
        /// <param name="selectedItem">The selected explorer item</param>
        /// <returns>The instance of <see cref="DialogViewInfo"/></returns>
        internal static DialogViewInfo GetPanelDialogViewInfo(this IScreenDesignExplorerItem selectedItem, bool isNewPanel, IScreenDesignService service)
        {
            // The content kinds switch both the dialog title and which ID set is checked for
            // duplicates.
            bool isContent = selectedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Content
                             || selectedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.ContentsFolder
                             || selectedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.ContentFolder;

            var view = new Views.NewPanelDialog();
            var options = new DialogOptions
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", isContent ? "WND_NEWCONTENT_TITLE" : "WND_NEWPANEL_TITLE"),
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.ToolWindow,
                StartupLocation = WindowStartupLocation.CenterOwner
            };

            // A new panel gets a fixed 480x420 dialog. Otherwise the dialog is a small
            // resizable-height one, 100 to 160 high.
            if (isNewPanel)
            {
                options.MinWidth = options.MaxWidth = 480;
                options.MinHeight = options.MaxHeight = 420;
            }
            else
            {
                options.MinWidth = 400;
                options.MinHeight = 100;
                options.MaxHeight = 160;
            }

            // Only new panels need the existing IDs for a uniqueness check, so the other mode
            // passes an empty set.
            var existingIds = new HashSet<long>();
            if (isNewPanel)
            {
                existingIds = service.GetExistingNavigationObjectIds(isContent ? NavigationRootFolderType.ContentsFolder : NavigationRootFolderType.ScreensFolder);
            }

            var viewModel = new NewPanelViewModel(existingIds, GetParentFolderName(selectedItem), isNewPanel, isContent);
            return new DialogViewInfo(view, viewModel, options);
        }

        /// <summary>
        /// Gets new screen folder dialog info
        /// </summary>
        /// <param name="selectedItem">The selected explorer item</param>
        /// <returns>The instance of <see cref="DialogViewInfo"/></returns>
        internal static DialogViewInfo GetFolderDialogViewInfo(this IScreenDesignExplorerItem selectedItem)
        {
            var view = new Views.NewFolderDialog();
            var options = new DialogOptions
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "WND_NEWFOLDER_TITLE"),
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.ToolWindow,
                MinHeight = 420,
                MaxHeight = 420,
                MinWidth = 400,
                StartupLocation = WindowStartupLocation.CenterOwner
            };

            var viewModel = new NewFolderViewModel(GetParentFolderName(selectedItem));
            return new DialogViewInfo(view, viewModel, options);
        }

        /// <summary>
        /// Gets the parent folder name relative to selected item
        /// </summary>
        /// <param name="selectedItem">The selected explorer item</param>
        /// <returns>Folder name as string</returns>
        private static string GetParentFolderName(IScreenDesignExplorerItem selectedItem)
        {
            // GetSelectedFolder throws for unknown item types. Script and keypad folders reach the
            // default case here and also throw.
            var folderItem = selectedItem.GetSelectedFolder();
            switch (folderItem)
            {
                case ScreensFolderExplorerItem _:
                    {
                        return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_SCREENS");
                    }

                case ContentsFolderExplorerItem _:
                    {
                        return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "FOLDER_CONTENTS");
                    }

                case FolderExplorerItem folder:
                    {
                        return folder.Name;
                    }

                case ContentFolderExplorerItem folder:
                    {
                        return folder.Name;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException($"{selectedItem.ScreenDesignExplorerItemType}");
                    }
            }
        }

        /// <summary>
        /// Gets selected folder
        /// </summary>
        /// <param name="selectedItem">The selected item</param>
        /// <returns><see cref="IScreenDesignExplorerItem"/></returns>
        internal static IScreenDesignExplorerItem GetSelectedFolder(this IScreenDesignExplorerItem selectedItem)
        {
            switch (selectedItem.ScreenDesignExplorerItemType)
            {
                case ScreenDesignExplorerItemType.ScreensFolder:
                case ScreenDesignExplorerItemType.ContentsFolder:
                case ScreenDesignExplorerItemType.Folder:
                case ScreenDesignExplorerItemType.ContentFolder:
                case ScreenDesignExplorerItemType.ScriptsFolder:
                case ScreenDesignExplorerItemType.KeypadFolder:
                    return selectedItem;
                case ScreenDesignExplorerItemType.MasterScreen:
                case ScreenDesignExplorerItemType.Screen:
                case ScreenDesignExplorerItemType.Content:
                case ScreenDesignExplorerItemType.GlobalScripts:
                case ScreenDesignExplorerItemType.SystemNumericKeypad:
                case ScreenDesignExplorerItemType.SystemStringKeypad:
                    // Leaf items resolve to their parent, which this cast assumes is itself a
                    // screen design item.
                    return (IScreenDesignExplorerItem)selectedItem.Parent;
                default:
                    throw new ArgumentOutOfRangeException($"{selectedItem.ScreenDesignExplorerItemType}");
            }
        }

        /// <summary>
        /// Checks whether TargetInfo change is happening on screen design object.
        /// </summary>
        /// <param name="e">The instance of ObjectModifiedEventArgs.</param>
        /// <returns>True if target info change is happening, false otherwise.</returns>
        internal static bool IsTargetChange(ObjectModifiedEventArgs e)
        {
            // Target changes are recorded against the Project object type only, so any other
            // change is ignored early.
            if (e.ObjectTypes.Contains(ObjectType.Project) == false)
            {
                return false;
            }

            var changedProperties = e.ChangeInfo.GetChanges(ChangeType.Modified);
            if (changedProperties == null)
            {
                return false;
            }

            return changedProperties.SelectMany(x => x.PropertyFullNames).Any(name => name == TargetInfoString);
        }

        /// <summary>
        /// Checks whether given Script Block is available for current target configuration
        /// </summary>
        /// <param name="scriptBlockDefinition">The Script block definition,whose availability is to be checked.</param>
        /// <param name="targetInfo">Target information of the current device.</param>
        /// <param name="brand">Specific Brand name, whose script availability is to be checked.</param>
        /// <param name="isGlobalScript">Condition to check if the system script is designed for global functions execution.</param>
        /// <returns>True: If the script block is available for current target configuration, else False.</returns>
        internal static bool IsScriptBlockAvailable(ScriptBlockDefinition scriptBlockDefinition, TargetDeviceInfo targetInfo, string brand, bool isGlobalScript)
        {
            if (scriptBlockDefinition == null)
            {
                return false;
            }

            var availability = scriptBlockDefinition.AvailabilityInfo;
            if (availability == null) //All scripts shall be taken for calculation, if availability not defined.
            {
                return true;
            }

            // should set only brand available scripts for non-global scripts
            bool isAvailable = availability.Availability == ScriptAvailability.AllBrands || !isGlobalScript;

            //First validate and filter with brand.
            if (isAvailable)
            {
                //If supported brand not defined, consider all brands.
                isAvailable = string.IsNullOrEmpty(availability.SupportedBrand) || string.Equals(availability.SupportedBrand, brand, StringComparison.Ordinal);
            }

            //Continue validation with target configuration.
            if (!isAvailable || availability.SupportedTargets == null || targetInfo == null)
            {
                return isAvailable;
            }

            // An iPC with no OS set is treated as the "Window" OS, so OS-restricted scripts still
            // match it.
            var targetOs = string.IsNullOrEmpty(targetInfo.TargetOS) && string.Equals(targetInfo.TargetType, "iPC", StringComparison.Ordinal)
                               ? "Window"
                               : targetInfo.TargetOS;

            if (!string.IsNullOrEmpty(availability.SupportedTargets.TargetOs) && !string.Equals(availability.SupportedTargets.TargetOs, targetOs, StringComparison.Ordinal))
            {
                isAvailable = false;
            }

            // An empty TargetTypes list means every target type is allowed.
            if (availability.SupportedTargets.TargetTypes.Any() && !availability.SupportedTargets.TargetTypes.Contains(targetInfo.TargetType))
            {
                isAvailable = false;
            }

            return isAvailable;
        }

        private const int TargetItemIndexForMove = 2;

        internal const int MaxScreenId = 19999;

        internal const int MinScreenId = 1;

        internal const string IconNumberOfRows = "Icon.NumberOfRows";

        internal const string IconNumberOfColumns = "Icon.NumberOfColumns";

        public const string DecimalFormat = "DECIMAL";

        public const string DoubleFormat = "DOUBLE";

        private const string TargetInfoString = "TargetInfo";

        /// <summary>
        /// Update location offset for given propertyFullName
        /// </summary>
        /// <param name="graphicObject">The instance of graphic object</param>
        /// <param name="propertyFullName">The property full name</param>
        /// <param name="offset">The offset for location</param>
        internal static void UpdateLocationProperty(this GraphicObject graphicObject, string propertyFullName, int offset)
        {
            var valueToBeUpdated = graphicObject.GetValue(propertyFullName);
            // For bound values the fallback is shifted and the binding kept. This assumes both the
            // fallback and any plain value are boxed ints, and other types throw on the cast.
            if (valueToBeUpdated is BindingValue)
            {
                ((BindingValue)valueToBeUpdated).FallbackValue = (int)((BindingValue)valueToBeUpdated).FallbackValue + offset;
            }
            else if (valueToBeUpdated == null)
            {
                // An unset location is treated as 0, so the offset becomes the value.
                valueToBeUpdated = offset;
            }
            else
            {
                valueToBeUpdated = (int)valueToBeUpdated + offset;
            }

            // SetValue is called even for bindings so the change to the same instance gets
            // recorded.
            graphicObject.SetValue(propertyFullName, valueToBeUpdated);
        }

        /// <summary>
        /// Sets value or Fallback value in case of binding values on the propertyFullName
        /// </summary>
        /// <param name="graphicObject">The instance of graphic object</param>
        /// <param name="propertyFullName">The property full name</param>
        /// <param name="newValue">The new value to be set</param>
        internal static void SetValueOrFallbackValueInBinding(this GraphicObject graphicObject, string propertyFullName, object newValue)
        {
            var valueToBeUpdated = graphicObject.GetValue(propertyFullName);
            // A binding keeps its source; only its fallback is replaced.
            if (valueToBeUpdated is BindingValue bindingValue)
            {
                bindingValue.FallbackValue = newValue;
            }
            else
            {
                valueToBeUpdated = newValue;
            }

            graphicObject.SetValue(propertyFullName, valueToBeUpdated);
        }

        /// <summary>
        /// Retrieves value or fallback value of binding for given propertyFullName
        /// </summary>
        /// <param name="graphicObject">The instance of graphic object</param>
        /// <param name="propertyFullName">The property full name</param>
        /// <returns>Object as value</returns>
        internal static object GetValueOrFallbackValueIfBinding(this GraphicObject graphicObject, string propertyFullName)
        {
            var valueToBeUpdated = graphicObject.GetValue(propertyFullName);
            if (valueToBeUpdated is BindingValue bindingValue)
            {
                return bindingValue.FallbackValue;
            }

            return valueToBeUpdated;
        }
    }
}
