/*
 * Specializes a backup-based delete command for one screen's local variables. It supplies the base
 * class with the object type, the descriptions, the navigation target and the add call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign
{
    public class DeleteCommand : DeletePropertyObjectUndoCommandByBackup<LocalVariable>
    {
        /// <summary>
        /// Screen whose local-variable view is the navigation target.
        /// </summary>
        private readonly Guid _screenId;

        public DeleteCommand(IServiceBase serviceBase, PropertyObjectBackupData propertyObjectBackupData, Guid screenId,
            string itemNameIfOneItem, UndoableAction undoableAction) 
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            _screenId = screenId;
            // Fixed at construction because the property has no setter.
            ItemDescription = itemNameIfOneItem;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetLocalVariableNavigationArgs(_screenId);
        }

        protected override ObjectType ObjectType => ObjectType.LocalVariable;

        /// <summary>
        /// Nothing to release: the command holds only the screen id and the description.
        /// </summary>
        protected override void InternalCleanUp() { }

        protected override string ItemDescription { get; }

        protected override string ModuleDescriptionSingular => LocalVariableHelper.GetModuleDescriptionSingular();
        protected override string ModuleDescriptionPlural => LocalVariableHelper.GetModuleDescriptionPlural();

        protected override Task<ChangeInfoCollection> AddAsync(IList<LocalVariable> models, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Adds all models in one range call, with IgnoreLimits set so that configured limits
            // are not applied to this add.
            return ServiceBase.AddRangeAsync(models, new AddOperationOptions(AddOperationOption.None) { IgnoreLimits = true }, cancellationToken);
        }

        /// <summary>
        /// Changed ids come straight from the backup data, so they match the backed-up objects.
        /// </summary>
        protected override ICollection<Guid> ChangedIds => PropertyObjectBackupData.Ids;
    }
}
