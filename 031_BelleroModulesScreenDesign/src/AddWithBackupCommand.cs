using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign
{
    /// <summary>
    /// Undoable add of local variables on one screen, restored from backup data; redo is wrapped by
    /// the application-limit handling.
    /// </summary>
    public class AddWithBackupCommand : AddPropertyObjectUndoCommandByBackup<LocalVariable>
    {
        private readonly Guid _screenId;
        private IList<Guid> _variableIds;

        public AddWithBackupCommand(IServiceBase serviceBase, IList<LocalVariable> models, PropertyObjectBackupData backupData, Guid screenId, UndoableAction action = UndoableAction.Add)
            : base(serviceBase, models, backupData, action)
        {
            _screenId = screenId;
        }

        // The local variable change info coming from the server could mostly contain the newly created local
        // variable along with any validation errors caused by the added local variable.
        // There could be scenario where the added object will be shallow (missing cluster object) and Changes
        // will be containing new cluster object like for example when the object is part of the other view,
        // in such a case we filter those changes and return those Ids instead where ObjectFullName acts as an object
        // descriptor. In the code below even though _variableIds are initialized but can be overridden in such a case
        // under this condition.
        protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
        {
            if (changes == null)
            {
                throw new InvalidOperationException("Changes cannot be null");
            }

            var additions = changes.GetChanges(ChangeType.Added);

            if (additions == null)
            {
                return null;
            }

            // An ObjectFullName containing "[" names a nested part of another object, so only
            // top-level additions are reported. If every addition is nested, the list is empty
            // rather than null.
            return additions.Where(i => !i.ObjectFullName.Contains("[")).Select(i => i.ObjectId).ToList();
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetLocalVariableNavigationArgs(_screenId);
        }

        protected override ObjectType ObjectType => ObjectType.LocalVariable;

        protected override Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            // Redo goes through the application-limit handler, so a redo that would exceed limits
            // is handled there instead of failing unchecked.
            return LocalVariableHelper.HandleApplicationLimitAsync(async () => await base.RedoCoreAsync(cancellationToken).ConfigureAwait(true));
        }

        protected override async Task<ChangeInfoCollection> AddAsync(IList<LocalVariable> models, CancellationToken cancellationToken = default)
        {
            var changes = await base.AddAsync(models, cancellationToken).ConfigureAwait(true);
            // The ids are taken from the models after the base add completes. Until AddAsync has
            // run once, ChangedIds is null.
            _variableIds = models.Select(x => x.UniqueId).ToList();
            return changes;
        }

        protected override ICollection<Guid> ChangedIds
        {
            get
            {
                return _variableIds;
            }
        }

        protected override void InternalCleanUp()
        {
        }

        protected override string ModuleDescriptionSingular => LocalVariableHelper.GetModuleDescriptionSingular();

        protected override string ModuleDescriptionPlural => LocalVariableHelper.GetModuleDescriptionPlural();

        /// <summary>
        /// Status events also raise a user notification whose single parameter is the event
        /// parameters joined by commas, for example "A,B".
        /// </summary>
        protected override void OnProgressChanged(ProgressEventArgs progressEventArgs)
        {
            base.OnProgressChanged(progressEventArgs);

            if (progressEventArgs is StatusEventArgs statusEventArgs)
            {
                var statusNotificationService = UIServiceProvider.Instance.Resolve<Core.ApplicationServices.IApplicationService>().StatusNotificationService;
                var status = new Core.ApplicationServices.StatusNotificationInfo(progressEventArgs.Message)
                {
                    MessageParameters = new object[]
                    {
                        string.Join(",",statusEventArgs.Parameters)
                    }
                };
                statusNotificationService.ShowNotification(status);
            }
        }
    }
}
