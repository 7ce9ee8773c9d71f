/*
 * Undoable add or delete of a screen, master screen or folder in the screen design tree. Deleting
 * snapshots the item as JSON into a .dat file in the project temp directory. Adding reads that
 * file back, rebuilds the model through the model factory and reinserts it through the screen
 * service. Undo runs the opposite of the recorded action. A Delete command takes its snapshot when
 * it is constructed and overwrites that file on later redos, while an Add command writes a fresh
 * file on each undo and removes it again on redo. Other parts learn of each change through events
 * published on the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.Modules.ScreenDesign.ViewModels;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
    public partial class PanelTreeModelUndoableCommand : UndoableCommand
    {
      private readonly IResourceService _resourceService;
        /// <summary>
        /// Static counter shared by all instances: it numbers the temp file names and is
        /// decremented when an Add command deletes its file.
        /// </summary>
        private static int tempFileId;
        private readonly IEventAggregator mEventAggregator;
        private readonly string mFolderPath;
        private readonly bool mIsFolder;
        private readonly IGraphicObjectModelFactory mModelFactory;
        private readonly IScreenService mScreenService;
        private readonly string mType;
        private readonly UndoableAction mUndoableAction;
        /// <summary>
        /// Snapshot file paths, set when SaveInTempLocation runs with createRenew and reused when
        /// it overwrites.
        /// </summary>
        private string mFolderFileName;
        /// <summary>
        /// Insert position passed to AddElement for panels; master screens are always inserted at
        /// position 0.
        /// </summary>
        private int? mIndex;
        private int mPanelId;
        private string mScreenFileName;
        private IUnityContainer mUnityContainer;

        public PanelTreeModelUndoableCommand(UndoableAction action, string folderPath, int panelId, bool isFolder,
            string type, IEventAggregator eventAggregator,
            IGraphicObjectModelFactory modelFactory, IScreenService screenService, IResourceService resourceService, int? index = null)
        {
            mUnityContainer =
                    ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            mIsFolder = isFolder;
            mType = type;
            mEventAggregator = eventAggregator;
            mFolderPath = folderPath;
            mPanelId = panelId;
            mModelFactory = modelFactory;
            mScreenService = screenService;
            mUndoableAction = action;
            mIndex = index;

            // A Delete command snapshots the item now, while it still exists, so a later undo can
            // rebuild it from the file.
            if (mUndoableAction == UndoableAction.Delete)
            {
                SaveInTempLocation();
            }
            _resourceService = resourceService;
        }

        /// <summary>
        /// Every later lookup, file name and event uses the new id.
        /// </summary>
        public void SetPanelId(int id)
        {
            mPanelId = id;
        }

        public void UpdateCurrentPropertyObject(object propObject)
        {
            // Resolves the main screen design undo/redo stack; if the container, factory or stack
            // is missing, the method returns without doing anything.
            var undoStack =
                mUnityContainer?.Resolve<IUndoRedoFactory>()?.GetUndoRedoStack(UndoableModule.ScreenDesignPerspective,
                    UndoRedoStackType.MainUndoRedoStack);
            // The redo stack is walked as a non-generic IEnumerable, and items that are not
            // UndoableCommand are skipped.
            var e = ((System.Collections.IEnumerable) undoStack?.RedoStack)?.GetEnumerator();
            if (e == null) return;
            while (e.MoveNext())
            {
                (e.Current as BRASANO.MiviTia.Interfaces.Internal.UndoableCommand)?.UpdatePropertyObject(propObject);
            }
        }

        protected override void ConcreteRedo()
        {
            // Other action values do nothing in either direction.
            switch (mUndoableAction)
            {
                case UndoableAction.Add:
                    Add(UndoRedoAction.Redo);
                    break;

                case UndoableAction.Delete:
                    Delete(UndoRedoAction.Redo);
                    break;
            }
        }

        protected override void ConcreteUndo()
        {
            switch (mUndoableAction)
            {
                case UndoableAction.Add:
                    Delete(UndoRedoAction.Undo);
                    break;

                case UndoableAction.Delete:
                    Add(UndoRedoAction.Undo);
                    break;
            }
        }

        private static void ResetScreenProperties(IScreen undoneScreen)
        {
            // Only items whose Type string equals Screen are touched. Writing an empty label and
            // then the saved value leaves the label as it was.
            if (undoneScreen.Type == ScreenDesignItemType.Screen.ToString())
            {
                var value = ((IPropertyCollectionCore)undoneScreen.Properties["NavigationSwitch"])["Label"];
                ((IPropertyCollectionCore)undoneScreen.Properties["NavigationSwitch"])["Label"] = string.Empty; //To re-initialize the menu
                ((IPropertyCollectionCore)undoneScreen.Properties["NavigationSwitch"])["Label"] = value;
            }
        }

        private void Add(UndoRedoAction action)
        {
            // Folders are restored by AddFolder; other items are split by whether mType parses to
            // MasterScreen.
            if (mIsFolder)
            {
                AddFolder(action);
            }
            else
            {
                if (CommonHelper.Parse(mType) == ScreenDesignItemType.MasterScreen)
                {
                    AddMasterScreen(action);
                }
                else
                {
                    AddPanel(action);
                }
            }
        }

        private void AddMasterScreen(UndoRedoAction action)
        {
            // If no snapshot file exists, nothing is restored.
            if (File.Exists(mScreenFileName))
            {
                var jsonScreen = string.Empty;
                using (var static_file = File.OpenText(mScreenFileName))
                {
                    jsonScreen = static_file.ReadToEnd();
                }

                var desScreenDict = JsonHelper.Deserialize(jsonScreen) as IDictionary<string, object>;
                // The model is rebuilt under mPanelId, so it keeps the id used by events and by
                // later commands.
                var undoneScreen = mModelFactory.CreateScreenModelFromData(mPanelId, desScreenDict) as IMasterScreen;
                if (undoneScreen != null)
                {
					undoneScreen.OriginalId = -1;
                    mScreenService.AddElement(undoneScreen, mFolderPath, 0);
                    mScreenService.SetScreens(undoneScreen);


                    var masterScreenTreeModel = mScreenService.GetTreeModel( CommonHelper.Parse(mType)) as ITreeModel;
					var masterFolder = TreeModelHelper.GetFolder(masterScreenTreeModel,
                        mFolderPath);

                    if (masterFolder != null)
                    {
                        // The master layout is updated against the folder at mFolderPath in the
                        // master screen tree, when that folder exists.
                        ScreenHelper.UpdateMasterLayout(undoneScreen, masterFolder?.RootItem as IScreenFolderModel);
                    }
                    var eventParameter = new AddMasterScreenParameter
                    {
                        ListUpdateOnly = true,
                        Type = undoneScreen.MasterScreenType
                    };
                    mEventAggregator.GetEvent<ExecAddMasterScreen>()
                        .Publish(eventParameter);
                }

                mScreenService.UpdateChildrenErrors(undoneScreen);
                ScreenDesignViewModelHelpers.ValidateOperations(undoneScreen);

                // Only an Add command, which reaches here on redo, removes its snapshot, because
                // its next undo writes a new one. A Delete command keeps its file for the next
                // undo. The decrement reverses the increment made when the file was named.
                if (mUndoableAction == UndoableAction.Add)
                {
                    File.Delete(mScreenFileName);
                    tempFileId = tempFileId - 1;
                }

                mEventAggregator?.GetEvent<UpdateScreenFolderCount>()?.Publish(null);
            }
        }

        private void AddPanel(UndoRedoAction action)
        {
            if (File.Exists(mScreenFileName))
            {
                var jsonScreen = string.Empty;
                using (var static_file = File.OpenText(mScreenFileName))
                {
                    jsonScreen = static_file.ReadToEnd();
                }

                var desScreenDict = JsonHelper.Deserialize(jsonScreen) as IDictionary<string, object>;
                // Unlike master screens, panels are reinserted at mIndex and have their property
                // bindings and master screen link refreshed.
                var undoneScreen = mModelFactory.CreateScreenModelFromData(mPanelId, desScreenDict);
				undoneScreen.OriginalId = -1;
                mScreenService.AddElement(undoneScreen, mFolderPath, mIndex);
                ResetScreenProperties(undoneScreen);
                undoneScreen.UpdatePropertyBindingInfo(undoneScreen);
                undoneScreen.UpdateMasterScreen();
                var eventParameter = new AddScreenParameter { ListUpdateOnly = true };
                eventParameter.Type = undoneScreen.Type;
                eventParameter.ScreenId = undoneScreen.Id;
                mEventAggregator.GetEvent<ExecAddScreen>()
                    .Publish(eventParameter);
                var graphicObjecktTreeModel =
                    mScreenService
                        .GetTreeModel(CommonHelper.Parse(undoneScreen.Type)) as ITreeModel;
                // Initial screen handling runs on the folder at mFolderPath in the tree for the
                // screen's type.
                CommonHelper.HandleInitialScreenId(eventParameter.ScreenId, TreeModelHelper.GetFolder(graphicObjecktTreeModel, mFolderPath), ScreenDesignItemType.Screen);

                if (mUndoableAction == UndoableAction.Add)
                {
                    File.Delete(mScreenFileName);
                    tempFileId--;
                }

                // Commands still on the redo stack receive the newly built screen object in place
                // of the deleted one.
                UpdateCurrentPropertyObject(undoneScreen);
                mScreenService.UpdateChildrenErrors(undoneScreen);
                ScreenDesignViewModelHelpers.ValidateOperations(undoneScreen as IScreenModel);
            }
        }

        private void Delete(UndoRedoAction action)
        {
            if (mIsFolder)
            {
                DeleteFolder(action);
            }
            else
            {
                // An Add command being undone needs a new snapshot file, and a Delete command
                // being redone overwrites the file named in its constructor. ConcreteRedo and
                // ConcreteUndo produce only these two combinations.
                if (mUndoableAction == UndoableAction.Add && action == UndoRedoAction.Undo)
                {
                    SaveInTempLocation();
                }
                else if (mUndoableAction == UndoableAction.Delete && action == UndoRedoAction.Redo)
                {
                    SaveInTempLocation(false);
                }
                DeletePanel();
            }
        }

        private void DeleteFolder(UndoRedoAction action)
        {
            // Same rule as for panels: only a Delete command's redo reuses its file name, and the
            // Add undo path gets a new one.
            if (mUndoableAction == UndoableAction.Delete && action == UndoRedoAction.Redo)
            {
                SaveInTempLocation(false);
            }
            else
            {
                SaveInTempLocation();
            }
            // The snapshot is written before the delete events are published.
            mEventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(new Tuple<int, string>(mPanelId, mType));
            mEventAggregator.GetEvent<FolderDeleteEvent>().Publish(mFolderPath);
        }

        private void DeletePanel()
        {
            var type = CommonHelper.Parse(mType);
            // Non-master items also publish ScreenIDChangedEvent and get initial screen handling
            // on their folder; master screens get only the deleting and delete events.
            if (type != ScreenDesignItemType.MasterScreen)
            {
                mEventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(new Tuple<int, string>(mPanelId, mType));

                // The deleting event carries the panel id twice and the type twice.
                mEventAggregator.GetEvent<ScreenDeletingEvent>().Publish(new Tuple<int, int, string, string>(mPanelId,mPanelId,mType,mType));
                mEventAggregator.GetEvent<ScreenDeleteEvent>().Publish(new Tuple<int, string>(mPanelId, mType));
                var screenTreeModel =
                    mScreenService
                        .GetTreeModel(type) as ITreeModel;
                CommonHelper.HandleInitialScreenId(mPanelId, TreeModelHelper.GetFolder(screenTreeModel, mFolderPath), ScreenDesignItemType.Screen);
            }
            else
            {
                mEventAggregator.GetEvent<ScreenDeletingEvent>().Publish(new Tuple<int, int, string, string>(mPanelId, mPanelId, mType, mType));

                mEventAggregator.GetEvent<ScreenDeleteEvent>().Publish(new Tuple<int, string>(mPanelId, mType));
            }
        }

        private void SaveInTempLocation(bool createRenew = true)
        {
            var _screenService = mScreenService;
            // The element is looked up by mPanelId and mType; if it is not found, no element
            // snapshot is written.
            var undoneScreenModel = _screenService?.GetElement(mPanelId, CommonHelper.Parse(mType));
            if (undoneScreenModel != null)
            {
                var arttyp = undoneScreenModel.Type;

                if (createRenew)
                {
                    // The name combines the incremented counter, the item type and the panel id,
                    // with extension dat. For example, counter 3, type Screen and id 12 give
                    // 4Screen12.dat in the temp directory.
                    tempFileId = tempFileId + 1;
                    mScreenFileName = Path.ChangeExtension(
                        Path.Combine(ProjectPaths.TempDirectoryName,
                            tempFileId + arttyp + mPanelId), "dat");
                }

                var screenJson =
                    JsonHelper.Serialize(undoneScreenModel.GetSaveDictionary());
                File.WriteAllText(mScreenFileName, screenJson);
            }
            // Folders also store the tree dictionary of the folder at mFolderPath, named from the
            // counter, folder name and panel id. Nothing is written if the service or the folder
            // is missing.
            if (mIsFolder)
            {
                var screenService = mScreenService;
                if (screenService == null) return;
				var masterScreenTreeModel =
                   screenService.GetTreeModel(CommonHelper.Parse(mType)) as ITreeModel;
                var folder = TreeModelHelper.GetFolder(masterScreenTreeModel, mFolderPath);
                if (folder != null)
                {
                    if (createRenew)
                    {
                        tempFileId = tempFileId + 1;
                        mFolderFileName = Path.ChangeExtension(
                            Path.Combine(ProjectPaths.TempDirectoryName, tempFileId + folder.Name + mPanelId), "dat");
                    }

                    var folderJson = JsonHelper.Serialize(folder.GetTreeDictionary());
                    File.WriteAllText(mFolderFileName, folderJson);
                }
            }
        }
    }
}
