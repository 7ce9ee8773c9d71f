using Bellero.Core.CutCopyPaste;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.SystemArchitecture;
using System;
using System.Collections.Generic;
using Bellero.Core.Events;
using Bellero.Modules.SystemArchitecture.Helpers;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Shared.Extensions;
using Bellero.SystemArchitecture.Localization;

namespace Bellero.Modules.SystemArchitecture.Undo
{
    /// <summary>
    /// Redoes the addition of drivers, either from the live models kept on the command or from
    /// backup data serialized when they were removed.
    /// </summary>
    internal class AddDriverWithBackupCommand : AddPropertyObjectUndoCommandByBackup<Driver>
    {
        /// <summary>
        /// The view key corresponding to the tree view that contains removed items.
        /// </summary>
        /// <remarks>For instance, "Bellero.Modules.SystemArchitecture.ProjectTreeView" is the view key corresponding to the project tree view.</remarks>
        private readonly string _viewKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddDriverWithBackupCommand" /> class.
        /// </summary>
        /// <param name="viewKey">The view key indicating the tree view that contains the removed item.</param>
        /// <param name="serviceBase">The service that has a collection to remove items.</param>
        /// <param name="models">The sequence of SystemModel/PhysicalModel already shared during update.</param>
        /// <param name="backupData">Backup data collected when removing items.</param>
        public AddDriverWithBackupCommand(string viewKey, IServiceBase serviceBase, IList<Driver> models, PropertyObjectBackupData backupData)
            : base(serviceBase, models, backupData, UndoableAction.Edition)
        {
            _viewKey = viewKey;
        }

        #region Overrides

        /// <summary>
        /// Retrieves added ids form the changeInfoCollection. Only ids from added models are extracted.
        /// </summary>
        /// <param name="changes">Collection of change information.</param>
        /// <returns>List of ids from added models, or <c>null</c> if <paramref name="changes"/> does not contain models change information.</returns>
        protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
        {
            var changeInfo = changes.GetChanges(ChangeType.Add);
            // Returns null, not an empty list, when the changes hold no add entries; only driver
            // ids are kept.
            return changeInfo?.Where(i => i.ObjectType == ObjectType.Driver).Select(i => i.ObjectId).ToList();
        }

        /// <summary>
        /// Indicates the view to navigate to after an undo/redo operation.
        /// </summary>
        /// <returns>The navigation arguments for the view that need to be navigated to after an undo/redo operation.</returns>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() => NavigationHelper.GetNavigationArgs(_viewKey, ObjectType.Driver);

        protected override ObjectType ObjectType => ObjectType.Driver;

        protected override void InternalCleanUp()
        {
            //nothing to clean
        }

        protected override async Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            IList<Driver> models = Models;
            // Live models are added with limits enforced; an empty change result means nothing was
            // added and redo reports false.
            if (models != null)
            {
                ChangeInfoCollection changeInfoResult = await AddAsync(models, false, cancellationToken).ConfigureAwait(true);

                if (!changeInfoResult.Any())
                {
                    return false;
                }

                // New ids from this add are written into the backup so later undo and redo steps
                // address the objects that now exist.
                UpdateBackupIdsFromChangeInfo(changeInfoResult);

                SetDescriptionCountAndName(models);

                // Perform Selection of affected Driver
                await PerformObjectSelectionAsync(ChangeType.Add, changeInfoResult, cancellationToken).ConfigureAwait(true);
            }
            else
            {
                // Without live models, drivers are rebuilt from the backup and added with limits
                // ignored, because they are being restored, not newly created.
                models = await DeserializePropertyObjectsAsync<Driver>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
                ChangeInfoCollection changeInfoResult = await AddAsync(models, true, cancellationToken).ConfigureAwait(true);

                // Perform Selection of affected Driver
                await PerformObjectSelectionAsync(ChangeType.Add, changeInfoResult, cancellationToken).ConfigureAwait(true);
            }

            // Runs on both branches, so the description always reflects the drivers last added.
            SetDescriptionCountAndName(models);

            return true;
        }

        #endregion

        private Task<ChangeInfoCollection> AddAsync(IList<Driver> models, bool isRedo, CancellationToken cancellationToken = default)
        {
            var options = new AddOperationOptions
            {
                IgnoreLimits = isRedo,
                ProgressReporter = new ProgressReporter(OnProgressChanged)
            };

            return ServiceBase.AddRangeAsync(models, options, cancellationToken);
        }
        protected override string ModuleDescriptionSingular => LocalizedStrings.BTN_ADDDRIVER_LABEL;

        protected override string ModuleDescriptionPlural => LocalizedStrings.DRIVERS;
    }
}
