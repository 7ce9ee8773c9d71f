/*
 * Accessory version of a backup-based delete undo command. The base class gets the service and the
 * backup data, and this class adds the deleted object's name as ItemDescription, the display
 * names, the navigation arguments and the object type. AddAsync re-adds Accessory models through
 * the service, always with limits ignored.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Bellero.SystemArchitecture.Localization;
using Domain.Core.AccessoryManagement;
using Domain.Core.Common;
using LocalizedStrings = Bellero.SystemArchitecture.Localization.LocalizedStrings;

namespace Bellero.Modules.SystemArchitecture.Undo
{
    internal class AccessoryDeleteCommand : DeletePropertyObjectUndoCommandByBackup<Accessory>
    {
        public AccessoryDeleteCommand(
            IServiceBase serviceBase, string objectName, PropertyObjectBackupData backupData,
            UndoableAction undoableAction)
            : base(serviceBase, backupData, undoableAction)
        {
            // The name is kept here because the base constructor does not take it.
            this.ItemDescription = objectName;
        }

        protected override string ItemDescription { get; }

        protected override string ModuleDescriptionSingular => LocalizedStrings.ACCESSORY;

        protected override string ModuleDescriptionPlural => LocalizedStrings.ACCESSORIES;

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return AccessoryViewModelHelper.GeNavigationArgs();
        }

        protected override ObjectType ObjectType => ObjectType.Accessory;

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Every re-add sets IgnoreLimits on top of AddOperationOption.None. The models go to
        /// ServiceBase.AddRangeAsync unchanged, and its ChangeInfoCollection task is returned
        /// without being awaited here.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync(
            IList<Accessory> models, CancellationToken cancellationToken = default)
        {
            return this.ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions(AddOperationOption.None) { IgnoreLimits = true },
                cancellationToken);
        }
    }
}
