/*
 * Undo command for deleting drivers, rebuilt from backup data on undo. It gives the base class the
 * localized labels, the single-item name, the driver object type and a navigation target for the
 * driver view with no specific item. It also overrides how the backed-up drivers are added back.
 */
namespace Bellero.Modules.SystemArchitecture.Undo
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Domain.Core.Common;
    using Domain.Core.SystemArchitecture;

    public class DriverDeleteCommand : DeletePropertyObjectUndoCommandByBackup<Driver>
    {
        private readonly string _viewKey;

        public DriverDeleteCommand(
            string viewKey,
            IServiceBase serviceBase,
            PropertyObjectBackupData propertyObjectBackupData,
            string itemNameIfOneItem,
            UndoableAction undoableAction)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            this._viewKey = viewKey;
            this.ItemDescription = itemNameIfOneItem;
        }

        /// <summary>
        /// The singular description reuses the add-driver button label text.
        /// </summary>
        protected override string ModuleDescriptionSingular => Bellero.SystemArchitecture.Localization.LocalizedStrings.BTN_ADDDRIVER_LABEL;

        protected override string ModuleDescriptionPlural => Bellero.SystemArchitecture.Localization.LocalizedStrings.DRIVERS;

        /// <summary>
        /// Holds the name passed in as itemNameIfOneItem. It is set only in the constructor.
        /// </summary>
        protected override string ItemDescription { get; }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs(this._viewKey, ObjectType.Driver);
        }

        protected override ObjectType ObjectType => ObjectType.Driver;

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Re-adding goes through AddRangeAsync with the NoneRuleSet option and IgnoreLimits set to
        /// true, rather than the base class's own add path. The cancellation token is passed
        /// through unchanged.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync(
            IList<Driver> models,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions(AddOperationOption.NoneRuleSet) { IgnoreLimits = true },
                cancellationToken);
        }
    }
}
