using System.Collections.Generic;
using System.IO;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Utilities;

namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
    public partial class PanelTreeModelUndoableCommand
    {
        /// <summary>
        /// Brings a folder back from the snapshot SaveInTempLocation wrote: the folder is added again
        /// under its parent path with its id and old position, takes its saved properties, and then
        /// gets back the master screen saved under the same id.
        /// </summary>
        private void AddFolder(UndoRedoAction action)
        {
            if (!File.Exists(mFolderFileName))
            {
                return;
            }

            string jsonFolder;
            using (var folderFile = File.OpenText(mFolderFileName))
            {
                jsonFolder = folderFile.ReadToEnd();
            }

            var folderData = JsonHelper.Deserialize(jsonFolder) as IDictionary<string, object>;
            var separator = mFolderPath.LastIndexOf('\\');
            mEventAggregator.GetEvent<ExecAddFolder>().Publish(new AddFolderParameter
            {
                RootFolder = separator < 0 ? string.Empty : mFolderPath.Substring(0, separator),
                NewFolder = mFolderPath.Substring(separator + 1),
                Id = mPanelId,
                Index = mIndex
            });

            var treeModel = mScreenService.GetTreeModel(CommonHelper.Parse(mType)) as ITreeModel;
            var folder = TreeModelHelper.GetFolder(treeModel, mFolderPath);
            if (folder != null && folderData != null)
            {
                folder.SetPropertiesFromDictionary(folderData);
            }

            // As with screens, only a recorded Add removes its snapshot; a recorded Delete keeps it
            // for later undos.
            if (mUndoableAction == UndoableAction.Add)
            {
                File.Delete(mFolderFileName);
                tempFileId--;
            }

            AddMasterScreen(action);
        }
    }
}
