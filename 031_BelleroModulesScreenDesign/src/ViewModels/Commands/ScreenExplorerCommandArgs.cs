/*
 * Holds mutable property bags for the explorer's add, folder, delete and paste commands. No
 * property is checked, so each command must set whatever it later reads. Reference properties are
 * nullable and start as null. Value-type properties that are left unset keep their defaults, such
 * as zero for orders and ids, the first enum value for the type fields and false for flags.
 */
using System;
using System.Collections.Generic;
using Bellero.Core;
using Bellero.Core.UndoRedo;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class AddScreenCommandArgs
    {
        public IScreenDesignService? Service { get; set; }

        public ObjectType ObjectType { get; set; }

        public LayoutType LayoutType { get; set; }

        /// <summary>
        /// Integer id, separate from the Guid ids used for parents.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Null when the new screen has no parent id set.
        /// </summary>
        public Guid? ParentId { get; set; }

        /// <summary>
        /// Position among siblings; zero if the caller never sets it.
        /// </summary>
        public int Order { get; set; }

        public NavigationRootFolderType RootFolderType { get; set; }

        /// <summary>
        /// Null unless the caller supplies backup data, for example when recreating previously
        /// removed objects.
        /// </summary>
        public ScreenExplorerBackupData? BackupData { get; set; } = null;

        public IPatchFactory? PatchFactory { get; set; }

        public SelectScreenDesignExplorerItemInfo? SelectScreenDesignExplorerItemInfo { get; set; }
    }

    internal class AddFolderCommandArgs
    {
        public IScreenDesignService? Service { get; set; }

        public NavigationType NavigationType { get; set; }

        public Guid? ParentId { get; set; }

        public int Order { get; set; }

        public IPatchFactory? PatchFactory { get; set; }

        public SelectScreenDesignExplorerItemInfo? SelectScreenDesignExplorerItemInfo { get; set; }
    }

    internal class AddContentFolderCommandArgs
    {
        public IScreenDesignService? Service { get; set; }

        public int Order { get; set; }

        public SelectScreenDesignExplorerItemInfo? SelectScreenDesignExplorerItemInfo { get; set; }
    }

    internal class DeleteCommandArgs
    {
        public IScreenDesignService? Service { get; set; }

        /// <summary>
        /// One key Guid can hold several Guid values here, so a single entry can list many items
        /// under one parent id.
        /// </summary>
        public MultiValueDictionary<Guid, Guid>? ItemsToDeleteWithParentId { get; set; }

        public NavigationRootFolderType RootFolderType { get; set; }

        public IPatchFactory? PatchFactory { get; set; }

        public ScreenExplorerBackupData? ScreenExplorerBackupData { get; set; }

        public UndoableAction? UndoableAction { get; set; }

        public SelectScreenDesignExplorerItemInfo? SelectScreenDesignExplorerItemInfo { get; set; }

        /// <summary>
        /// Text of the object name for a one-item delete; a multi-item delete carries a
        /// localization key in the next property instead.
        /// </summary>
        public string? ObjectNameIfSingleDelete { get; set; }

        public string? LocalizedKeyForMultipleItems { get; set; }
    }

    internal class PasteCommandArgs
    {
        public IScreenDesignService? Service { get; set; }

        public ICollection<UniqueObjectInfoBase>? ObjectsInfo { get; set; }

        public string? CopyBackUpDirectory { get; set; }

        /// <summary>
        /// Null when pasted objects get no destination parent id.
        /// </summary>
        public Guid? DestinationParentId { get; set; }

        /// <summary>
        /// Order given to the first pasted object; zero if left unset.
        /// </summary>
        public int StartingOrderForPaste { get; set; }

        public NavigationRootFolderType NavigationRootFolderType { get; set; }

        public IPatchFactory? PatchFactory { get; set; }

        public StoreInfo? StoreInfo { get; set; }

        public IServiceClientFactory? ServiceFactory { get; set; }

        public SelectScreenDesignExplorerItemInfo? SelectScreenDesignExplorerItemInfo { get; set; }

        /// <summary>
        /// False unless set, so the script-mode error blocks are kept by default.
        /// </summary>
        public bool RemoveScriptModeErrorBlocks { get; set; }
    }
}
