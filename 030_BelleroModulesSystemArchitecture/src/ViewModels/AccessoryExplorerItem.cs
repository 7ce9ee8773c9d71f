/*
 * An explorer tree node labelled "Accessories (n)", where n is the number of accessories in the
 * current project. The count is fetched from the accessory service for the project store. It is
 * refreshed when an object modification creates or deletes an Accessory, or when UpdateCountAsync
 * is called. Each refresh raises a DisplayName change so the label is redrawn. The node also holds
 * a selected accessory, which ToModel returns as its model.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Domain.Core.AccessoryManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal sealed class AccessoryExplorerItem : ExplorerItemBase, ISystemArchitectureExplorerItem, IRequiresObjectModifiedNotification, IChildCountExplorerItem
    {
        private readonly IServiceClientFactory _serviceClientFactory;
        /// <summary>
        /// Stays -1 until the first count fetch finishes, so the label reads "(-1)" until then.
        /// </summary>
        private int _accessoriesCount = -1;

        internal AccessoryExplorerItem(IUIServiceProvider uiServiceProvider,
           ExplorerItemViewModelBase root,
           ExplorerNode parent)
            : base(root, parent)
        {
            // Construction fails if the service provider cannot resolve the client factory.
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>()
                ?? throw Exceptions.ArgumentNull(nameof(IServiceClientFactory));
        }

        public Accessory SelectedAccessory { get; private set; }

        public override string IconName => "Folder";

        public override string DisplayName => FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "ACCESSORIES")} ({_accessoriesCount})");

        public ObjectType ObjectType => ObjectType.Accessory;

        public PropertyObject ToModel() => SelectedAccessory;

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            var createdObjects = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Created);
            var deletedObjects = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Deleted);
            // Only creations or deletions of accessories change the count, so plain property edits
            // skip the refetch. A null change list counts as no changes.
            if ((createdObjects != null && createdObjects.Any(changeInfo => changeInfo.ObjectType == ObjectType.Accessory)) ||
                (deletedObjects != null && deletedObjects.Any(changeInfo => changeInfo.ObjectType == ObjectType.Accessory)))
            {
                return UpdateAccessoriesCountAsync();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Delegates to the shared refresh. The token is not passed on.
        /// </summary>
        public async Task UpdateCountAsync(CancellationToken cancellationToken = default) => await UpdateAccessoriesCountAsync().ConfigureAwait(true);


        private async Task UpdateAccessoriesCountAsync()
        {
            // When no project is open, the store id falls back to Guid.Empty instead of failing
            // here.
            StoreInfo storeInfo = new StoreInfo { StoreType = StoreType.Project, StoreId = _serviceClientFactory.GetInstance<IAppEnvService>().CurrentProjectId ?? Guid.Empty };
            // A missing accessory service throws instead of leaving the count stale.
            var accessoryService = _serviceClientFactory.GetInstance<IAccessoryService>(storeInfo)
                ?? throw Exceptions.InvalidOperation("AccessoryService is not initialized.");

            // ConfigureAwait(true) resumes on the captured context before the count is stored and
            // the label change is raised.
            _accessoriesCount = await accessoryService.GetAllCountAsync<Accessory>().ConfigureAwait(true);
            this.OnPropertyChanged(nameof(DisplayName));
        }

        internal void UpdateSelectedAccessory(Accessory accessory)
        {
            // A null accessory is rejected, so ToModel only ever returns an accessory that was
            // actually set.
            SelectedAccessory = accessory ?? throw Exceptions.ArgumentNull(nameof(accessory));
            this.OnPropertyChanged(nameof(DisplayName));
        }
    }
}
