using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.ScreenDesign.ScreenUndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Extensions;
using InfraConst = Bellero.Infrastructure.Constants;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed partial class PanelTreeViewModel
    {
        /// <summary>
        /// Pastes a copied folder under root. An overwrite paste reuses the folder of the copied name
        /// that root already holds; otherwise a new folder is added under a name that is free in root's
        /// tree and recorded for undo. The copied folder properties are set on it, its master screen is
        /// pasted as one, and every other child is pasted into it; only a top-level folder is reported
        /// back through pastedList.
        /// </summary>
        private bool PasteFolderData(IScreenFolderModel root, PanelCopyClipboardData data, bool isParentPaste, ref IList<ITreeModel> pastedList, bool isOverwrite, List<IScreen> screenWithSameType, int? index)
        {
            if (root == null)
            {
                return false;
            }

            var rootPath = TreeModelHelper.GetFolderPath(root).TrimEnd('\\');
            var rootElement = dataAccessService.GetTreeModel(CommonHelper.Parse(root.Type)) as ITreeModel;
            var folder = data.IsOverwrite
                ? root.Children.OfType<IScreenFolderModel>().FirstOrDefault(x => x.Name == data.FolderName)
                : null;
            if (folder == null)
            {
                var folderName = GetFolderNameForPaste(root, data.FolderName, null);
                var folderPath = rootPath + "\\" + folderName;
                var id = GetUniqueId(ScreenDesignItemType.Folder);
                eventAggregator.GetEvent<ExecAddFolder>().Publish(new AddFolderParameter { RootFolder = rootPath, NewFolder = folderName, Id = id, Index = index });
                folder = TreeModelHelper.GetFolder(rootElement, folderPath);
                if (folder == null)
                {
                    return false;
                }

                pasteCommands.Add(new PanelTreeModelUndoableCommand(UndoableAction.Copy, folderPath, id, true, folder.Type, eventAggregator,
                                                                    modelFactory, dataAccessService, resourceService, index)
                {
                    Description = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly +
                        InfraConst.Localization.Unstack_PasteFolder) + " " + folderName
                });
            }

            SetFolderOverrideProperites(folder, data.PanelData, folder.Name);

            foreach (var child in data.ChildData.OfType<PanelCopyClipboardData>())
            {
                var pasted = CommonHelper.Parse(child.Type) == ScreenDesignItemType.MasterScreen
                    ? PasteMasterScreen(folder, child, isOverwrite, screenWithSameType)
                    : PasteData(folder, child, false, ref pastedList, isOverwrite, screenWithSameType);
                if (!pasted)
                {
                    return false;
                }
            }

            if (isParentPaste)
            {
                pastedList.Add(folder);
            }

            return true;
        }
    }
}
