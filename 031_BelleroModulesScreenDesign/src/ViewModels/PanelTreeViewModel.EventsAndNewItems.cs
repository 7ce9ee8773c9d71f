/*
 * Keeps the panel tree view model in step with the project's screen, content, script and keypad
 * trees, and creates new panels and folders. InitializeEvent subscribes handlers to aggregator and
 * service events; each handler looks up a tree node through TreeModelHelper and the data access
 * service, then changes the selection, a label or a panel id. InitializePanelItem reloads the root
 * folders into the Root*Data properties and ModuleData, which the lookups here search. NewPanel
 * and NewFolder show a dialog, publish an add event, then push a PanelTreeModelUndoableCommand
 * onto UndoRedoStack and activate the universe view. The handlers and commands all read the shared
 * mSelectedItem.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ScreenUndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Linq;
using WPFLocalizeExtension.Extensions;
using System;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// Panel Tree View Model
    /// </summary>
    public sealed partial class PanelTreeViewModel : Tool, IDragDropUniverseItemViewModel, IUniverseItemViewModel, IUndoable, IPanelTree, IDeselectUniverseItem
    {
        #region Methods

        /// <summary>
        /// Registers to events
        /// </summary>
        [Bellero.Utilities.CoverageExcludeAttribute]
        private void InitializeEvent()
        {
            // The handler is removed before it is added, so calling InitializeEvent again still
            // leaves one PrePasteEvent handler; without the removal, each extra call would run
            // OnCopyPasteGroupPrePasteEvent one more time per paste.
            if (this.copyPasteGroup != null)
            {
                this.copyPasteGroup.PrePasteEvent -= this.OnCopyPasteGroupPrePasteEvent;
                this.copyPasteGroup.PrePasteEvent += this.OnCopyPasteGroupPrePasteEvent;
            }

            // After screen ids change, the tree is rebuilt with the root folders selected.
            // ModuleData is then raised explicitly, because the rebuild may keep the same
            // collection instance and bound views would otherwise not refresh.
            this.eventAggregator.GetEvent<UpdateScreenIDsEvent>().Subscribe(e =>
            {
                this.InitializePanelItem(true);
                this.OnPropertyChanged(() => ModuleData);
            });
            this.eventAggregator.GetEvent<UpdateScreenFolderCount>().Subscribe(e =>
            {
                // Only items directly in ModuleData that are both folder models and universe items
                // get their label refreshed; nested folders are not visited here.
                foreach (var folderModel in ModuleData.OfType<IScreenFolderModel>().OfType<IUniverseItem>())
                {
                    folderModel.UpdateDisplayLabel();
                }
            });
            // Rebuilds the roots but passes false, so the current selection is left as it is.
            this.eventAggregator.GetEvent<PanelTreeViewUpdateTreeEvent>().Subscribe(e => this.InitializePanelItem(false));
            this.eventAggregator.GetEvent<FolderDeleteEvent>()
                .Subscribe(e => this.DeleteFolder(e));
            this.eventAggregator.GetEvent<UpdateTreeViewAddScreen>().Subscribe(args =>
            {
                // Item2 is the type string; once parsed, it picks which root tree is searched.
                // Item1 is the panel id looked up in that tree, and the panel found becomes the
                // selection.
                var item = this.dataAccessService.GetTreeModel(CommonHelper.Parse(args.Item2)) as ITreeModel;
                var panel = TreeModelHelper.GetPanel(item, args.Item1) as IUniverseItem;
                ClearAndAddToSelectedItems(panel);
            });
            this.eventAggregator.GetEvent<UpdateTreeViewAddMasterScreen>().Subscribe(args =>
            {
                // A master screen is searched for under the Folder tree model. After it is
                // selected, the panel id is copied into its root folder's "ScreenID" property, but
                // only when that root item is a property object.
                var rootScreensData = this.dataAccessService.GetTreeModel(ScreenDesignItemType.Folder) as ITreeModel;
                var rootPanel = TreeModelHelper.GetPanel(rootScreensData, args);
                ClearAndAddToSelectedItems(rootPanel as IUniverseItem);
                var rootFolder = rootPanel.RootItem as IScreenFolderModel as IPropertyObject;
                if (rootFolder != null)
                {
                    rootFolder.Properties["ScreenID"] = rootPanel.PanelId;
                }
            });
            this.eventAggregator.GetEvent<UpdateTreeViewAddFolder>().Subscribe(path =>
            {
                var rootScreensData = this.dataAccessService.GetTreeModel(ScreenDesignItemType.Screen) as ITreeModel;
                // The incoming path uses commas as separators and is turned into the backslash
                // form that GetFolder expects. For example, "Screens,Sub" becomes "Screens\Sub",
                // which is searched in the Screen tree.
                var folder = TreeModelHelper.GetFolder(rootScreensData, path.Replace(',', '\\'));
                ClearAndAddToSelectedItems(folder as IUniverseItem);
            });
            this.eventAggregator.GetEvent<UpdateTreeViewRenumber>().Subscribe(param =>
            {
                if (param != null)
                {
                    // The panel is found by the currently open screen id within the tree for the
                    // parsed type, and only its label is refreshed; an unknown id is ignored.
                    var panelItem = TreeModelHelper.GetPanel(this.dataAccessService.GetTreeModel(CommonHelper.Parse(param.Type)) as ITreeModel, param.CurrentOpenScreenID);
                    if (panelItem != null)
                        panelItem.LabelUpdate();
                }
            });
            this.eventAggregator.GetEvent<UpdateTreeViewFolderRename>().Subscribe(param =>
            {
                if (param != null)
                {
                    // The folder is looked up by its new path: the last segment of Source is
                    // replaced with ChangeValue. For example, Source "Screens\Old" with
                    // ChangeValue "New" gives "Screens\New", and that folder's label is then
                    // refreshed.
                    var sourceArray = (param.Source).ToString().Split('\\');
                    sourceArray[sourceArray.Length - 1] = (param.ChangeValue).ToString();
                    var path = String.Join("\\", sourceArray);
                    var folderItem = TreeModelHelper.GetFolder(this.dataAccessService.GetTreeModel(CommonHelper.Parse(param.Type)) as ITreeModel, path);
                    if (folderItem != null)
                        folderItem.LabelUpdate();
                }
            });
            // Description changes come through the service event handler rather than the
            // aggregator, and are handled by OnScreenDescriptionUpdate.
            this.serviceEventHandler.Subscribe<ScreenDescriptionUpdate>(e =>
            {
                this.OnScreenDescriptionUpdate(e);
            });
            this.serviceEventHandler.Subscribe<IdChangingEvent>(idChangedEvent =>
            {
                // The panel is looked up by the old id and given the new one, so later lookups by
                // id, such as OpenPanel and the description updates, find it under the new id.
                var panelItem = TreeModelHelper.GetPanel(this.dataAccessService.GetTreeModel(CommonHelper.Parse(idChangedEvent.EventArgs.Type)) as ITreeModel, idChangedEvent.EventArgs.OldId);
                if (panelItem != null)
                    panelItem.PanelId = idChangedEvent.EventArgs.NewId;
            });
        }

        private void OnScreenDescriptionUpdate(ScreenDescriptionUpdate e)
        {
            // Fast path: if the selected node is a panel with the same id and type as the updated
            // screen, its name and description are set directly. Any other screen, or a non-panel
            // selection, goes through the tree search in UpdatePanelDetails. A null event or
            // screen does nothing.
            if (this.mSelectedItem is IPanelTreeModel)
            {
                var selectedItem = this.mSelectedItem as IPanelTreeModel;
                IScreenModel screen = e?.ScreenModel;
                if (screen == null)
                {
                    return;
                }

                if (selectedItem.PanelId != screen.Id ||
                    selectedItem.Type != screen.Type)
                {
                    this.UpdatePanelDetails(screen);
                    return;
                }
                selectedItem.PanelName = screen.Name;
                selectedItem.Description = screen.Description;
            }
            else
            {
                IScreenModel modifiedScreen = e?.ScreenModel;
                if (modifiedScreen == null)
                {
                    return;
                }
                this.UpdatePanelDetails(modifiedScreen);
            }
        }

        /// <summary>
        /// Update screen details after changes in panel properties
        /// This is to reflect any panel properties update in screen design for panels not in focus.
        /// </summary>
        private void UpdatePanelDetails(IScreenModel screen)
        {
            // The type is compared again here, even though the search already matched it, before
            // the name and description are copied.
            IPanelTreeModel panelTreeModel = this.GetPanelTreeModel(screen);
            if (panelTreeModel != null && object.Equals(panelTreeModel.Type, screen.Type))
            {
                panelTreeModel.PanelName = screen.Name;
                panelTreeModel.Description = screen.Description;
            }
        }

        /// <summary>
        /// Gets the panel from the universe using screen id.
        /// </summary>
        private IPanelTreeModel GetPanelTreeModel(IScreenModel screen)
        {
            // Returns the first match, searching the root items in ModuleData order. The roots
            // themselves are never compared; only their descendants are.
            foreach (IUniverseItem universeItem in ModuleData)
            {
                IPanelTreeModel panelTreeModel = this.FindUniverseItemRecursively(universeItem, screen);
                if (panelTreeModel != null)
                {
                    return panelTreeModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Find Universe Item recursively.
        /// </summary>
        private IPanelTreeModel FindUniverseItemRecursively(IUniverseItem universeItem, IScreenModel screen)
        {
            // Folders are searched depth first and panels are compared directly; a match needs
            // both an equal PanelId and an equal Type. panelItem carries over between iterations,
            // but a leftover value is only re-tested against the same condition, so it cannot
            // cause a false match.
            IPanelTreeModel panelItem = null;
            if (universeItem == null || universeItem.Children == null)
            {
                return null;
            }
            foreach (IUniverseItem item in universeItem.Children)
            {
                if (item is IScreenFolderModel)
                {
                    panelItem = this.FindUniverseItemRecursively(item, screen);
                }
                else if (item is IPanelTreeModel)
                {
                    panelItem = item as IPanelTreeModel;
                }
                if (panelItem != null && panelItem.PanelId == screen.Id && object.Equals(panelItem.Type, screen.Type))
                {
                    return panelItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Method to handle CopyPasteGroup PrePasteEvent.
        /// </summary>
        private void OnCopyPasteGroupPrePasteEvent(object sender, EventArgs e)
        {
            // Before a paste, the result of SetStartScreenId is stored in pasteResult, but only
            // when something is selected and CanPaste is true.
            if (this.mSelectedItem != null && this.CanPaste)
            {
                this.pasteResult = SetStartScreenId();
            }
        }

        /// <summary>
        /// Updates the Panel Treeview items based on current project
        /// </summary>
        private void InitializePanelItem(bool selectOnInitialize = true)
        {
            // Roots are loaded in the order Screen, Content, Script, Keypad. If any of them is not
            // a folder model, the method returns at once: later roots keep their old values, and
            // ModuleData filling and UpdateButtonsProperty are skipped. With selectOnInitialize,
            // ClearAndAddToSelectedItems is called first with the Screens root and later with the
            // Scripts root.
            if (this.ProjectLoaded)
            {
                var rootModel = this.dataAccessService.GetTreeModel(ScreenDesignItemType.Screen) as
                    IScreenFolderModel;
                if (rootModel == null)
                {
                    return;
                }
                this.RootScreensData = rootModel;
                if (selectOnInitialize)
                {
                    this.ClearAndAddToSelectedItems(rootModel as IUniverseItem);
                }

                rootModel = this.dataAccessService.GetTreeModel(ScreenDesignItemType.Content) as
                    IScreenFolderModel;
                if (rootModel == null)
                {
                    return;
                }
                this.RootContentsData = rootModel;

                rootModel = this.dataAccessService.GetTreeModel(ScreenDesignItemType.Script) as
                    IScreenFolderModel;
                if (rootModel == null)
                {
                    return;
                }
                this.RootScriptsData = rootModel;

                if (selectOnInitialize)
                {
                    this.ClearAndAddToSelectedItems(rootModel as IUniverseItem);
                }

                rootModel = this.dataAccessService.GetTreeModel(ScreenDesignItemType.Keypad) as
                    IScreenFolderModel;
                if (rootModel == null)
                {
                    return;
                }
                this.RootKeypadData = rootModel;
            }
            else
            {
                // With no project loaded, every root and ModuleData is cleared. The code below
                // then creates an empty collection, and the four SetModuleData calls add nothing
                // because their arguments are null.
                this.RootScreensData = null;
                this.RootContentsData = null;
                this.RootScriptsData = null;
                this.RootKeypadData = null;
                this.ModuleData = null;
            }

            // A loaded project keeps the existing ModuleData instance. Roots are appended only if
            // the collection does not already contain them, so rebuilding with the same root
            // objects does not duplicate entries.
            if (this.ModuleData == null)
            {
                this.ModuleData = new ObservableCollection<IUniverseItem>();
            }
            this.SetModuleData(this.RootScreensData);
            this.SetModuleData(this.RootContentsData);
            this.SetModuleData(this.RootScriptsData);
            this.SetModuleData(this.RootKeypadData);

            this.UpdateButtonsProperty();
        }

        /// <summary>
        /// Sets module data
        /// </summary>
        private void SetModuleData(IScreenFolderModel model)
        {
            // Null models and models that are not universe items are ignored.
            if (model != null && model is IUniverseItem)
            {
                var uniModel = model as IUniverseItem;
                if (!this.ModuleData.Contains(uniModel))
                {
                    this.ModuleData.Add(uniModel);
                }
            }
        }

        /// <summary>
        /// Open a existing panel or content file
        /// </summary>
        public void OpenPanel()
        {
            // Only panel nodes can be opened. ScreenIDChangedEvent is published with the panel id
            // and type only if the data access service still returns an element for them.
            if (this.mSelectedItem is IPanelTreeModel)
            {
                var selectedItem = this.mSelectedItem as IPanelTreeModel;
                if (this.dataAccessService.GetElement(selectedItem.PanelId, CommonHelper.Parse(this.mSelectedItem.Type)) != null)
                {
                    this.eventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(new Tuple<int, string>
                        (selectedItem.PanelId, selectedItem.Type));
                }
            }
        }

        /// <summary>
        /// Creates a new panel or a new content file.
        /// </summary>
        [Bellero.Utilities.CoverageExcludeAttribute]
        public void NewPanel()
        {
            // Steps run in order: the screen limit is checked for one more screen, and if it
            // fails, an info message is shown and nothing is created. The existing ids for the
            // type are passed to the dialog, and cancelling the dialog also leaves everything
            // unchanged.
            var panelType = CommonHelper.Parse(this.mSelectedItem.Type);
            if(!this.dataAccessService.ScreenApplicationLimit.CanAddScreen(1))
            {
                this.dataAccessService.ScreenApplicationLimit.CreateScreenMaxInfoMessage();
                return;
            }
            var ids = this.dataAccessService.GetElementIds(panelType);
            var panelDlg = new NewPanelDialog(this.ContainerModels, ids, true, this.mSelectedItem?.Type);
            if(!this.dialogService.ShowDialogWindow(panelDlg, panelDlg, null))
            {
                return;
            }
            AddScreenParameter param = new AddScreenParameter();
            var rootPath = TreeModelHelper.GetFolderPath(this.mSelectedItem).TrimEnd('\\');
            param.RootFolder = rootPath;
            // Maps the selected node's type to the kind of panel to create. Screen-like types and
            // Folder produce "Generic"; Content and TemplatePanel produce "TemplatePanel"; any
            // other type leaves param.Type unset. For example, a selected Screen folder yields a
            // Generic panel in that folder.
            switch (panelType)
            {
                case ScreenDesignItemType.Generic:
                case ScreenDesignItemType.IconEx:
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.SlidePanel:
                case ScreenDesignItemType.Folder:
                    param.Type = ScreenDesignItemType.Generic.ToString();
                    break;
                case ScreenDesignItemType.Content:
                case ScreenDesignItemType.TemplatePanel:
                    param.Type = ScreenDesignItemType.TemplatePanel.ToString();
                    break;
            }
            // The id and container come from the dialog; the container is taken from
            // SelectedContainer.Key.
            param.ScreenId = panelDlg.NewScreenId;
            param.Container = panelDlg.SelectedContainer.Key;
            // The add is published before the undo command is built, because the description reads
            // the new element's name back through GetElement; if no element is found, the name
            // part is left empty. The initial-screen handling that follows always uses the Screens
            // tree folder at rootPath and the Generic type, whatever param.Type is.
            this.eventAggregator.GetEvent<ExecAddScreen>().Publish(param);

            //SetInitialScreenId
            CommonHelper.HandleInitialScreenId(param.ScreenId, TreeModelHelper.GetFolder(this.RootScreensData, rootPath), ScreenDesignItemType.Generic);

            // The false argument marks a panel, where NewFolder passes true. The command is pushed
            // with both flags false, and the universe view is then activated.
            var undoableCommand = new PanelTreeModelUndoableCommand(UndoableAction.New, rootPath, param.ScreenId, false, param.Type, this.eventAggregator,
                        this.modelFactory, this.dataAccessService, this.resourceService)
            {
                Description = $"{LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Infrastructure.Constants.Localization.Unstack_AddPanel)} {this.dataAccessService?.GetElement(param.ScreenId, CommonHelper.Parse(param.Type))?.Name}"
            };
            this.UndoRedoStack.Push(undoableCommand, false, false);
            this.SetUniverseActive();
        }

        /// <summary>
        /// Creates new folder.
        /// </summary>
        [Bellero.Utilities.CoverageExcludeAttribute]
        public void NewFolder()
        {
            // The dialog offers four layout choices. If it is cancelled, no folder, master screen
            // or undo entry is created.
            var folderDlgModel = new NewFolderDialog(new string[] { "Left", "Icon", "Slide", "Blank" });
            if(!this.dialogService.ShowDialogWindow(folderDlgModel, folderDlgModel, null))
            {
                return;
            }

            ITreeModel selectedTreeModel;
            // A new folder goes inside the selected folder, or, when a panel is selected, inside
            // that panel's root item.
            if (this.mSelectedItem is IScreenFolderModel)
            {
                selectedTreeModel = this.mSelectedItem;
            }
            else
            {
                selectedTreeModel = this.mSelectedItem.RootItem;
            }

            var folderType = CommonHelper.Parse(selectedTreeModel.Type);
            // The default name is checked against the whole root tree of that type, not just the
            // target folder, so a generated name is never already used anywhere in that tree.
            var selectedRootItem = this.dataAccessService.GetTreeModel(folderType) as IScreenFolderModel;
            string folderName = GetNewFolderName(selectedRootItem);
            var args = new AddFolderParameter();
            args.RootFolder = TreeModelHelper.GetFolderPath(selectedTreeModel).TrimEnd('\\');
            args.NewFolder = folderName;
            // One id is used for both the folder add and the master screen created after it.
            int id = GetUniqueId(ScreenDesignItemType.Folder);
            args.Id = id;
            this.eventAggregator.GetEvent<ExecAddFolder>().Publish(args);

            //Create a master screen
            AddMasterScreen(folderDlgModel.SelectedType, TreeModelHelper.GetFolderPath(this.mSelectedItem).TrimEnd('\\'), id, selectedTreeModel);

            //Push into UndoStack
            var type = string.Empty;
            // The undo type is derived from the folder type: Screen gives IconEx and IconEx gives
            // SlidePanel. Any other type leaves it as an empty string.
            switch (folderType)
            {
                case ScreenDesignItemType.Screen:
                    type = ScreenDesignItemType.IconEx.ToString();
                    break;
                case ScreenDesignItemType.IconEx:
                    type = ScreenDesignItemType.SlidePanel.ToString();
                    break;
            }
            // The undo path joins the parent path and the new name, for example "Screens" and
            // "Folder3" give "Screens\Folder3". The true argument marks the item as a folder.
            var undoableCommand = new PanelTreeModelUndoableCommand(UndoableAction.New, args.RootFolder + "\\" + args.NewFolder, args.Id, true, type, this.eventAggregator,
                        this.modelFactory, this.dataAccessService, this.resourceService)
            {
                Description = $"{LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + Infrastructure.Constants.Localization.Unstack_AddFolder)} {args.NewFolder}"
            };
            UndoRedoStack.Push(undoableCommand, false, false);
            this.SetUniverseActive();

        }

        /// <summary>
        /// Populates the default folder name
        /// </summary>
        [Bellero.Utilities.CoverageExcludeAttribute]
        private string GetNewFolderName(IScreenFolderModel rootItem)
        {
            // Tries "Folder1", "Folder2" and so on until a name is not found in the tree. For
            // example, if Folder1 and Folder2 exist, the result is "Folder3". The invariant
            // culture keeps the number in plain digits.
            string folderName = string.Empty;
            int count = 1;
            while (true)
            {
                folderName = string.Format(CultureInfo.InvariantCulture, "Folder{0}", count);
                if (!this.RecursiveCheckForFolderName(rootItem, folderName))
                {
                    break;
                }
                count++;
            }
            return folderName;
        }

        /// <summary>
        /// Recursively checks for the presence of a folder name under
        /// the root item.
        /// </summary>
        [Bellero.Utilities.CoverageExcludeAttribute]
        private bool RecursiveCheckForFolderName(IScreenFolderModel rootItem, string folderName)
        {
            // Returns true when the name is already in use, despite the variable's name. Only
            // folder children are compared, panels are ignored, and the match ignores case, so
            // "folder1" matches "Folder1". Each direct child folder is compared, then its child
            // folders, and the search recurses from those; null children give false.
            bool isFolderNameAvailable = false;
            if (rootItem.Children == null)
            {
                return isFolderNameAvailable;
            }
            foreach (var item in rootItem.Children.OfType<IScreenFolderModel>())
            {
                //Check Root folder directly under group
                if (String.Compare(folderName, item.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    isFolderNameAvailable = true;
                    break;
                }
                else if (item.Children != null && item.Children.Count > 0)
                {
                    foreach (var childItem in item.Children.OfType<IScreenFolderModel>())
                    {
                        isFolderNameAvailable = String.Compare(folderName, childItem.Name,
                                                               StringComparison.OrdinalIgnoreCase) == 0
                                                    || RecursiveCheckForFolderName(childItem, folderName);
                        if (isFolderNameAvailable)
                        {
                            break;
                        }
                    }
                }
                if (isFolderNameAvailable)
                {
                    break;
                }
            }
            return isFolderNameAvailable;
        }

        /// <summary>
        /// Activates UniverseView
        /// </summary>
        private void SetUniverseActive()
        {
            // Does nothing when no universe view model is set.
            if (this.mUniverseViewModel != null)
            {
                this.mUniverseViewModel.IsActive = true;
            }
        }
        #endregion Methods
    }
}
