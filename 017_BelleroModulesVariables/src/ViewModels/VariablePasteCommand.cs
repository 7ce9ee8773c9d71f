namespace Bellero.Modules.Variables.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Bellero.Core.ApplicationServices;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.UI.Shared.Common;

    using Domain.Core.Common;
    using Domain.Core.VariableManagement;

    #endregion

    /// <summary>
    /// Represents the <see cref="VariablePasteCommand"/> class.
    /// </summary>
    public class VariablePasteCommand : AddPropertyObjectUndoCommandByBackup<Variable>
    {
        /// <summary>
        /// Target folder of the paste; may be null, in which case navigation has no folder id.
        /// </summary>
        private readonly FolderIdentifier _folder;

        /// <summary>
        /// When false, selection is skipped only on the first execution; undo and redo still
        /// select.
        /// </summary>
        private readonly bool _updateSelectionAfterAdd;

        /// <summary>
        /// Null until the first add, so ChangedIds is null before that.
        /// </summary>
        private IList<Guid> _variableIds;

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariablePasteCommand"/> class.
        /// </summary>
        /// <param name="serviceBase">
        /// The service Base.
        /// </param>
        /// <param name="models">
        /// The models.
        /// </param>
        /// <param name="backupData">
        /// The backup Data.
        /// </param>
        /// <param name="folder">
        /// The folder.
        /// </param>
        /// <param name="action">
        /// The action.
        /// </param>
        public VariablePasteCommand(IServiceBase serviceBase, IList<Variable> models, PropertyObjectBackupData backupData, FolderIdentifier folder, UndoableAction action, bool updateSelectionAfterAdd)
            : base(serviceBase, models, backupData, action)
        {
            this._folder = folder;
            this._updateSelectionAfterAdd = updateSelectionAfterAdd;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the module description.
        /// </summary>
        protected override string ModuleDescriptionSingular
        {
            get
            {
                return VariableUiHelper.GetLocalizedText(
                    "TXT_VARIABLE_VARIABLE",
                    "Bellero.Variable.Localization");
            }
        }

        /// <summary>
        /// Gets the module description.
        /// </summary>
        protected override string ModuleDescriptionPlural
        {
            get
            {
                return VariableUiHelper.GetLocalizedText(
                    "TXT_VARIABLES_UNIVERSE",
                    "Bellero.Variable.Localization");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the added ids from change collection.
        /// </summary>
        /// <param name="changes">The changes.</param>
        /// <returns>The <see cref="IList{T}"/> of <see cref="Guid"/>.</returns>
        /// <exception cref="InvalidOperationException">Add change Id not found</exception>
        protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
        {
            // Both a null collection and one without add changes throw.
            var addedChanges = changes?.GetChanges(ChangeType.Add);
            if (addedChanges == null)
            {
                throw new InvalidOperationException("Add change Id not found");
            }

            // Variable ids come from the parents of the add changes, so changes to nested members
            // map to their variable definition.
            return VariableHelper.GetParentIdsFromChanges(addedChanges, ObjectType.VariableDefinition);
        }

        /// <summary>
        /// Gets the navigation to view event.
        /// </summary>
        /// <returns>The <see cref="NavigateToViewEventArgs"/>.</returns>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return VariableUiHelper.GetVariableNavigationArgs(null, null, this._folder?.FolderId);
        }


        /// <summary>
        /// Adds the asynchronous.
        /// </summary>
        /// <param name="models">The models.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task.</returns>
        protected override async Task<ChangeInfoCollection> AddAsync(IList<Variable> models, CancellationToken cancellationToken = default)
        {
            ChangeInfoCollection result = await base.AddAsync(models, cancellationToken).ConfigureAwait(true);

            // Ids are taken from the models after the add, so they reflect the ids those models
            // hold once base AddAsync returns.
            this._variableIds = models.Select(x => x.UniqueId).ToList();

            return result;
        }


        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.VariableDefinition;

        /// <summary>
        /// Gets the changed ids.
        /// </summary>
        protected override ICollection<Guid> ChangedIds => this._variableIds;

        /// <summary>
        /// Handles the progress changed event.
        /// </summary>
        /// <param name="progressEventArgs">The progress event args.</param>
        protected override void OnProgressChanged(ProgressEventArgs progressEventArgs)
        {
            base.OnProgressChanged(progressEventArgs);

            // Only status events produce a notification; other progress events go to the base
            // handling only.
            if (progressEventArgs is StatusEventArgs statusEventArgs)
            {
                IApplicationService applicationService = UIServiceProvider.Instance.Resolve<IApplicationService>();
                // Without an application service no notification is shown, but the base progress
                // handling has already run.
                if (applicationService == null)
                {
                    return;
                }

                IStatusNotificationService statusNotificationService = applicationService.StatusNotificationService;

                // Parameters are joined into one comma-separated text passed as a single message
                // parameter, e.g. ["A","B"] gives "A,B".
                StatusNotificationInfo statusNotificationInfo = new StatusNotificationInfo(progressEventArgs.Message)
                {
                    MessageParameters = new object[] { string.Join(",", statusEventArgs.Parameters) }
                };

                statusNotificationService.ShowNotification(statusNotificationInfo);
            }
        }

        /// <summary>
        /// Redo
        /// </summary>
        /// <param name="cancellationToken">
        /// The token used for Cancellation
        /// </param>
        protected override Task<bool> RedoCoreAsync(
            CancellationToken cancellationToken = default)
        {
            // Redo runs inside the application-limit handler so a paste that exceeds a limit is
            // handled there.
            return VariableUiHelper.HandleApplicationLimitAsync(() => base.RedoCoreAsync(cancellationToken));
        }

        /// <summary>
        /// Internals the clean up.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }

        protected override Task PerformObjectSelectionAsync(ChangeType changeType, ChangeInfoCollection changes, CancellationToken cancellationToken = default)
        {
            // The first paste can leave the current selection untouched; later undo and redo
            // always select the changed objects.
            if (!this._updateSelectionAfterAdd && this.IsInitialExecution)
            {
                return Task.CompletedTask;
            }

            return base.PerformObjectSelectionAsync(changeType, changes, cancellationToken);
        }

        #endregion
    }
}
