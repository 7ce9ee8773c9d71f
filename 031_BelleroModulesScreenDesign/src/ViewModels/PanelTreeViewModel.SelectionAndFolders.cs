/*
 * Keeps the panel tree's selection in step with the property inspector and the command buttons,
 * and carries out folder and master-screen changes. Clicks and programmatic selection go through
 * ClearAndAddToSelectedItems, which fills selectedItems. The collection-changed handler reacts by
 * rebuilding selectedObjViewModel and raising UpdateButtonsEvent. mSelectedItem, the last selected
 * tree model, drives GetSelectedScreen, the copy and delete checks, and the
 * ShowScreenDesignViewEvent that clicks publish. Folder deletion publishes the screen-deleting and
 * screen-delete events, removes the folder from its parent, and then saves through
 * dataAccessService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Constants;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.ScreenDesign.Events;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Engine;
using IScreen = Bellero.SharedInterfaces.Interfaces.IScreen;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed partial class PanelTreeViewModel : Tool, IDragDropUniverseItemViewModel, IPanelTree, IDeselectUniverseItem
    {
        #region Public members

        #region Properties

        /// <summary>
        /// Returns false when nothing is selected, when any selected tree model is a Panel or
        /// Popup, or when every selected tree model is Content. Items that are not ITreeModel are
        /// ignored, so a selection with no tree models gives a count of 0 == 0 and is not copyable.
        /// Example: {Content, Graphic} gives 1 Content of 2 items, so it is copyable.
        /// </summary>
        private bool IsSelectedItemCopyable()
        {
            var cond = true;

            if ((selectedItems == null) || (!selectedItems.Any()))
            {
                cond = false;
            }
            else
            {
                var screenModels = selectedItems.OfType<ITreeModel>();
                // Materialises the filtered sequence once, so the Any and Count calls below do not
                // enumerate selectedItems again.
                var panelAndGraphicAndShapeModels = screenModels as ITreeModel[] ?? screenModels.ToArray();
                if (panelAndGraphicAndShapeModels == null
                    || panelAndGraphicAndShapeModels.Any(x => x.Type == ScreenDesignItemType.Panel.ToString() || x.Type == ScreenDesignItemType.Popup.ToString()) ||
                    panelAndGraphicAndShapeModels.Count(
                        x => x.Type == ScreenDesignItemType.Content.ToString())
                    == panelAndGraphicAndShapeModels.Count())
                {
                    cond = false;
                }
            }

            return cond;
        }

        /// <summary>
        /// When the last selected item is Content, the selection is deletable only if some other
        /// selected IPanelTreeModel has a non-Content type. Any other last item is always
        /// deletable. mSelectedItem is dereferenced directly, so this expects a selection whose
        /// last entry is an ITreeModel.
        /// </summary>
        private bool IsSelectedItemDeletable()
        {
            if (mSelectedItem.Type == ScreenDesignItemType.Content.ToString())
            {
                return mSelectedItem.Type == ScreenDesignItemType.Content.ToString()
                    ? selectedItems.Any(x => x is IPanelTreeModel && ((IPanelTreeModel)x).Type != ScreenDesignItemType.Content.ToString())
                    : false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the property inspector from the change. Added IPropertyObject items are all
        /// shown, with metadata taken from the first. An added panel tree model shows its resolved
        /// screen only while the collection holds exactly one item. Otherwise the inspector is
        /// emptied, and it is also emptied when a removal leaves the selection empty.
        /// </summary>
        [CoverageExcludeAttribute]
        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Compares the lists by reference, so an Add or Remove raises the button update, but a
            // Reset, where both lists are null, does not.
            if (e.NewItems != e.OldItems)
            {
                UpdateButtonsProperty();
            }

            if (e.NewItems != null)
            {
                if (e.NewItems.OfType<SharedInterfaces.Interfaces.IPropertyObject>().Any())
                {
                    var propertyObjects = e.NewItems.OfType<SharedInterfaces.Interfaces.IPropertyObject>();
                    selectedObjViewModel.PresentationProperties = propertyInspectorMetadataFactory?.GetPresentationProperties(propertyObjects.FirstOrDefault());
                    selectedObjViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(propertyObjects.FirstOrDefault());
                    selectedObjViewModel.SelectedObjectModels = new ObservableCollection<SharedInterfaces.Interfaces.IPropertyObject>(propertyObjects);
                }
                else if (e.NewItems.OfType<IPanelTreeModel>().Any())
                {
                    // A sender that is not an ObservableCollection<IUniverseItem>, or a multi-item
                    // selection, falls to the branch that clears the inspector.
                    var collection = sender as ObservableCollection<IUniverseItem>;
                    if (collection != null && collection.Count == 1)
                    {
                        var panel = e.NewItems.OfType<IPanelTreeModel>().First();
                        // Skips the metadata rebuild when the inspector already shows a screen
                        // with the same Id and Type as the added panel.
                        if (!(selectedObjViewModel.SelectedObjectModels?.OfType<IScreenModel>().Any(x => x.Id == panel.PanelId && x.Type == panel.Type) ?? false))
                        {
                            var screen = GetSelectedScreen();
                            selectedObjViewModel.PresentationProperties = propertyInspectorMetadataFactory?.GetPresentationProperties(screen);
                            selectedObjViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(screen);
                            // A screen that is not Selectable leaves the inspector without
                            // objects, even though its metadata was set just above.
                            selectedObjViewModel.SelectedObjectModels = 
                                    screen == null 
                                        ? null 
                                        : screen.Selectable 
                                            ? new ObservableCollection<SharedInterfaces.Interfaces.IPropertyObject> { screen } 
                                        : null;
                        }
                    }
                    else
                    {
                        selectedObjViewModel.PresentationProperties = null;
                        selectedObjViewModel.CategoryInfo = null;
                        selectedObjViewModel.SelectedObjectModels = null;
                    }
                }
            }
            else if ((e.NewItems == null) && (SelectedItems.Count == 0))
            {
                selectedObjViewModel.PresentationProperties = null;
                selectedObjViewModel.CategoryInfo = null;
                selectedObjViewModel.SelectedObjectModels = null;
            }
        }
        #endregion

        public string ItemImageSource
        {
            get { return PackUri.ScreenDesignIcon; }
        }

        /// <summary>
        /// Gets the module-level undo/redo stack.
        /// </summary>
        /// <value>
        /// The undo/redo stack.
        /// </value>
        public IUndoRedoStack UndoRedoStack
        {
            // Resolved through the factory on every read, keyed by the ScreenDesign module and the
            // Project stack type.
            get { return undoRedoFactory.GetUndoRedoStack(UndoableModule.ScreenDesign, UndoRedoStackType.Project); }
        }

        /// <summary>
        /// Only the last entry is considered: if it is not an ITreeModel, the result is null even
        /// when earlier entries are tree models.
        /// </summary>
        private ITreeModel mSelectedItem
        {
            get
            {
                if (selectedItems != null && selectedItems.Count > 0)
                {
                    var item = selectedItems.Last() as ITreeModel;
                    if (item != null)
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// SelectedItems.Clear raises a change with no new items on an empty collection, which also
        /// empties the property inspector.
        /// </summary>
        public void Clear()
        {
            ProjectLoaded = false;
            if (ModuleData != null)
            {
                ModuleData.Clear();
            }

            SelectedItems.Clear();
            RootScreensData = null;
            RootContentsData = null;
        }

        /// <summary>
        /// Clears the IsSelected flags through each of the four root trees; the selectedItems
        /// collection itself is left unchanged.
        /// </summary>
        public void DeselectUniverseItems()
        {
            DeselectUniverseItems(RootScreensData as IUniverseItem);
            DeselectUniverseItems(RootContentsData as IUniverseItem);
            DeselectUniverseItems(RootScriptsData as IUniverseItem);
            DeselectUniverseItems(RootKeypadData as IUniverseItem);
        }

        /// <summary>
        /// Items are disposed and the undo stack and subscription are released only when disposing
        /// is true. The paste and localization handlers are unhooked in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (ModuleData != null)
                {
                    foreach (var item in ModuleData.OfType<IDisposable>())
                    {
                        item.Dispose();
                    }

                    ModuleData.Clear();
                }

                // Goes through the factory getter, so it clears the project-level ScreenDesign
                // stack.
                UndoRedoStack.Clear();

                if (SelectedItemsCollectionChangedSubscriber != null)
                {
                    SelectedItemsCollectionChangedSubscriber.Dispose();
                    SelectedItemsCollectionChangedSubscriber = null;
                }
            }

            if (copyPasteGroup != null)
            {
                copyPasteGroup.PrePasteEvent -= OnCopyPasteGroupPrePasteEvent;
            }

            LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
        }

        /// <summary>
        /// Depth-first recursion; a null root or a null Children list ends that branch.
        /// </summary>
        private void DeselectUniverseItems(IUniverseItem rootItem)
        {
            if (rootItem != null)
            {
                rootItem.IsSelected = false;
                if (rootItem.Children != null)
                {
                    foreach (var child in rootItem.Children)
                    {
                        DeselectUniverseItems(child);
                    }
                }
            }
        }

        /// <summary>
        /// The old items are cleared and unflagged first, so the Add below raises a collection
        /// change against a one-item collection. The handler then takes its single-panel path and
        /// resolves the screen. A null argument leaves the selection as it was.
        /// </summary>
        public void ClearAndAddToSelectedItems(IUniverseItem selectedItem)
        {
            if (selectedItem != null)
            {
                ClearSelectedItems();
                selectedItem.IsSelected = true;
                this.selectedItems.Add(selectedItem);
                OnPropertyChanged(() => SelectedItems);
                copyPasteGroup?.CanExecuteChanged();
                //- Update the Copy-Delete buttons selectability
                UpdateButtonsProperty();
            }
        }

        /// <summary>
        /// Delegates to DeletePanel.
        /// </summary>
        public void Delete()
        {

            DeletePanel();

        }

        /// <summary>
        /// The screen is read before the clicked item is selected, so the published tuple carries
        /// the screen of the selection in place at the click, with the flag false. The item is then
        /// selected and opened.
        /// </summary>
        public void OnDoubleClicked(IUniverseItem item)
        {
            var ielement = GetSelectedScreen();
            eventAggregator.GetEvent<ShowScreenDesignViewEvent>().Publish(new Tuple<IScreenModel, bool>(ielement as IScreenModel, false));
            if (item != null)
            {
                ClearAndAddToSelectedItems(item);
                OpenPanel();
            }
            copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Selects the item first, so the event carries the clicked item's screen with the flag
        /// true. A null item publishes for whatever is already selected.
        /// </summary>
        public void OnSingleClicked(IUniverseItem item)
        {
            if (item != null)
            {
                ClearAndAddToSelectedItems(item);
            }
            var ielement = GetSelectedScreen();
            eventAggregator.GetEvent<ShowScreenDesignViewEvent>().Publish(new Tuple<IScreenModel, bool>(ielement as IScreenModel, true));
            copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Handler for LocalizeDictionary changes: refreshes the display text of each ModuleData
        /// item and re-raises Header.
        /// </summary>
        public void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            foreach (var item in ModuleData)
            {
                UpdateUniverseItemDisplayText(item);
            }

            OnPropertyChanged("Header");
        }

        #endregion

        #region Private Methods

        #region FolderTreeData

        /// <summary>
        /// The folder's NavigationType is written before ExecAddMasterScreen is published, so
        /// subscribers see it. A parent that is not an IScreenFolderModel gives a null
        /// ParentFolder.
        /// </summary>
        private void AddMasterScreen(string type, string path, int id, ITreeModel parent)
        {
            var par = new AddMasterScreenParameter();
            par.Type = type;
            par.ScreenId = id;
            par.RootFolder = path;
            par.ParentFolder = parent as IScreenFolderModel;
            this.SetNavigationTypeToFolder(par.RootFolder, type);
            eventAggregator.GetEvent<ExecAddMasterScreen>().Publish(par);
        }

        /// <summary>
        /// Unflags each item before emptying the collection, so the tree stops showing the old
        /// selection.
        /// </summary>
        private void ClearSelectedItems()
        {
            foreach(var item in selectedItems)
            {
                item.IsSelected = false;
            }
            this.selectedItems.Clear();
        }

        /// <summary>
        /// The folder is looked up by path in the Panel tree model and is deleted only when its
        /// RootItem is a screen folder. The order is: announce the screen deletion, detach the
        /// folder from its parent, save the hierarchy, delete the folder from storage, then dispose
        /// it. A missing tree or folder does nothing.
        /// </summary>
        private void DeleteFolder(string path)
        {
            var panelsTreeModel = dataAccessService.GetTreeModel(ScreenDesignItemType.Panel) as ITreeModel;
            if (panelsTreeModel == null)
            {
                return;
            }

            var folderToDelete = TreeModelHelper.GetFolder(panelsTreeModel, path);
            if (folderToDelete != null)
            {
                if (folderToDelete.RootItem is IScreenFolderModel)
                {
                    DeleteMasterScreen(folderToDelete);
                    ((IScreenFolderModel)folderToDelete.RootItem).Children.Remove(folderToDelete);

                    dataAccessService.SaveHierarchyData();
                    dataAccessService.DeleteFolder(folderToDelete);
                    var disposable = folderToDelete as IDisposable;
                    disposable?.Dispose();
                }
            }
        }

        /// <summary>
        /// The folder's first child is taken as its screen. ScreenDeletingEvent gets id and type
        /// each passed twice, then ScreenDeleteEvent is published. All children are cleared
        /// afterwards, even when the first child is not an IPanelTreeModel. An empty folder returns
        /// without publishing.
        /// </summary>
        private void DeleteMasterScreen(IScreenFolderModel screenFolderModel)
        {
            if (screenFolderModel.Children.Count == 0)
            {
                return;
            }

            var refModel = screenFolderModel.Children[0] as IPanelTreeModel;
            if (refModel != null)
            {
                var id = refModel.PanelId;
                var type = refModel.Type;
                eventAggregator.GetEvent<ScreenDeletingEvent>().Publish(new Tuple<int, int, string, string>(id, id, type, type));
                eventAggregator.GetEvent<ScreenDeleteEvent>().Publish(new Tuple<int, string>(id, type));
            }

            screenFolderModel.Children.Clear();
        }

        /// <summary>
        /// Maps the type string with a case-sensitive Equals; ContentFolder gives the contents
        /// root, ScreenFolder gives the screens root, and any other value gives RootUniverseItem.
        /// </summary>
        private IUniverseItem GetParentFolder(string type)
        {
            if (ScreenDesignItemType.ContentFolder.ToString().Equals(type))
            {
                return RootContentsData as IUniverseItem;
            }

            if (ScreenDesignItemType.ScreenFolder.ToString().Equals(type))
            {
                return RootScreensData as IUniverseItem;
            }

            return RootUniverseItem;
        }

        /// <summary>
        /// Resolves the element only when the last selected item is an IPanelTreeModel, using its
        /// PanelId and parsed Type. An IScreenInternal result gets UpdateErrors before it is
        /// returned, and every other case returns null.
        /// </summary>
        private IScreen GetSelectedScreen()
        {
            if (mSelectedItem != null)
            {
                if (mSelectedItem is IPanelTreeModel)
                {
                    var panelTreeModel = (IPanelTreeModel)mSelectedItem;
                    var ielement = dataAccessService.GetElement(panelTreeModel.PanelId, panelTreeModel.Type.Parse());
                    var internalScreen = ielement as SharedInterfaces.Interfaces.IScreenInternal;
                    if (internalScreen != null)
                    {
                        internalScreen.UpdateErrors();
                    }
                    return ielement;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the smallest id from 1 to MaxScreenId that is not yet used, or -1 when all are
        /// taken. Example: used ids {1, 2, 4} give 3, and no used ids give 1.
        /// </summary>
        private int GetUniqueId(ScreenDesignItemType type)
        {
            var ids = dataAccessService.GetElementIds(type);
            var uniqueId = -1;
            for (var i = 1; i <= Helpers.ScreenHelper.MaxScreenId; i++)
            {
                if (ids.Contains(i) == false)
                {
                    uniqueId = i;
                    break;
                }
            }

            return uniqueId;
        }

        /// <summary>
        /// Looks up rootFolder in the ScreenFolder tree and stores, as an int, the value of the
        /// NavigationTypes script global whose key equals type. When no folder is found, nothing is
        /// written.
        /// </summary>
        private void SetNavigationTypeToFolder(string rootFolder, string type)
        {
            var model = TreeModelHelper.GetFolder(dataAccessService.GetTreeModel(ScreenDesignItemType.ScreenFolder) as ITreeModel, rootFolder) as SharedInterfaces.Interfaces.IPropertyObject;
            if (model != null)
            {
                var navTypes = mScriptAccessService.GetGlobal("NavigationTypes").ToDictionary();
                model.Properties["NavigationType"] = (int)navTypes.FirstOrDefault(x => x.Key == type).Value.ToValue();
            }
        }

        /// <summary>
        /// Raises UpdateButtonsEvent with empty arguments; with no subscriber it does nothing.
        /// </summary>
        private void UpdateButtonsProperty()
        {
            UpdateButtonsEvent?.Invoke(this, new EventArgs());
        }

        #endregion FolderTreeData

        #endregion

    }
}
