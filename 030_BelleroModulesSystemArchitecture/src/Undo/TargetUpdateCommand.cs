using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Localization;

namespace Bellero.Modules.SystemArchitecture.Undo
{
    /// <summary>
    /// Implements a command to undo/redo changes to a target.
    /// </summary>
    internal class TargetUpdateCommand : UndoCommand
    {
        #region Fields

        private readonly TargetUndoRedoContext _context;
        private readonly Guid _id;
        private readonly IPatchFactory _patchFactory;
        private readonly ITargetService _service;
        private readonly IResourceProviderService _resourceProviderService;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor use to create an UndoRedo operation for a simple target change.
        /// </summary>
        /// <param name="service">Target service.</param>
        /// <param name="id">Guid of target to update. </param>
        /// <param name="context">Undo/redo operation context.</param>
        /// <param name="patchFactory">The patch factory.</param>
        /// <param name="resourceProviderService">The resource provider service.</param>
        public TargetUpdateCommand(ITargetService service, Guid id, TargetUndoRedoContext context, IPatchFactory patchFactory, IResourceProviderService resourceProviderService)
            : base(null, UndoableAction.TargetEdition, null)// ServiceBase and StoreInfo for TargetService are null
        {
            this._service = service;
            this._id = id;
            this._context = context;
            this._patchFactory = patchFactory;
            this._resourceProviderService = resourceProviderService;
        }

        #endregion

        #region Properties

        public override string CommandDescription => string.Format(
            CultureInfo.InvariantCulture,
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "UNDO_REDO_MSGFORMAT"),
            _context.TargetName,
            _context.PropertyName);

        private bool IsList => _context is ListTargetUndoRedoContext;

        #endregion

        #region Methods

        /// <summary>
        /// Get the patch to apply to an update a single driver based on the command direction.
        /// </summary>
        /// <param name="cancellationToken">Cancels the operation.</param>
        /// <returns>True if object were changed.</returns>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(true) keeps the continuation on the calling context, which the
            // selection step that follows may need.
            ChangeInfoCollection changeInfo = await _service.ApplyPatchAsync(GetPatchToApplyForUndo(), cancellationToken).ConfigureAwait(true);

            // The update list is used when present, even if empty; the delete list is consulted
            // only when no update list exists at all.
            bool retVal = (changeInfo.GetChanges(ChangeType.Update) ?? changeInfo.GetChanges(ChangeType.Delete))?.Any() == true;

            // Perform Selection of affected Object
            if (retVal)
            {
                // Selection runs only when something changed, so a no-op undo leaves the current
                // selection alone.
                await PerformObjectSelectionAsync(ChangeType.Delete, changeInfo, cancellationToken).ConfigureAwait(true);
            }

            return retVal;
        }

        /// <summary>
        /// Get the patch to apply to an update a single driver based on the command direction.
        /// </summary>
        /// <param name="cancellationToken">Cancels the operation.</param>
        /// <returns>True if object were changed.</returns>
        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            ChangeInfoCollection changeInfo = await _service.ApplyPatchAsync(GetPatchToApplyForRedo(), cancellationToken).ConfigureAwait(true);

            bool retVal = (changeInfo.GetChanges(ChangeType.Update) ?? changeInfo.GetChanges(ChangeType.Delete))?.Any() == true;

            // Perform Selection of affected Object
            if (retVal)
            {
                await PerformObjectSelectionAsync(ChangeType.Delete, changeInfo, cancellationToken).ConfigureAwait(true);
            }

            return retVal;
        }

        /// <summary>
        /// Get the patch to apply to an update a single target based on the command direction.
        /// </summary>
        /// <returns>The patch to apply for the undo operation.</returns>
        private IPatch<Target> GetPatchToApplyForUndo()
        {
            IPatch<Target> patch = _patchFactory.CreatePatch<Target>(_id);
            // A plain context means a scalar property: one Replace with the stored value is the
            // whole undo.
            if (!IsList)
            {
                // Simple property update, back to old value
                // We need the old value so we get the context from the command stack.
                patch.Replace(_context.PropertyName, _context.OldValue);
                return patch;
            }

            // Only reached for list contexts; the type test yields the typed variable and the
            // early return cannot trigger after IsList.
            if (!(_context is ListTargetUndoRedoContext listContext))
            {
                return patch;
            }

            // List property update, back to old value
            if (listContext.IsItemAdded)
            {
                RemoveItem(patch, listContext);
            }
            else
            {
                AddItem(patch, listContext);
            }

            return patch;
        }

        /// <summary>
        /// Removes an item in a list of a target.
        /// </summary>
        /// <param name="patch">The requested target patch.</param>
        /// <param name="context">The requested target context.</param>
        private void RemoveItem(IPatch<Target> patch, ListTargetUndoRedoContext context)
        {
            // The item is addressed by index and value, so the patch targets exactly the entry
            // recorded in the context.
            patch.Remove(context.GetPropertyName());
            // If there is a Resource Value backup, remove it
            // Will be added back in GetPatchToApplyForRedo
            if (context.BackUpValue is ResourceValue resourceValue)
            {
                // The backed-up resource is dropped with the item; AddItem restores it when the
                // item comes back.
                _resourceProviderService.RemoveResource(resourceValue);
            }
        }

        /// <summary>
        /// Add an item in a list of a target.
        /// </summary>
        /// <param name="patch">The requested target patch.</param>
        /// <param name="context">The requested target context.</param>
        private void AddItem(IPatch<Target> patch, ListTargetUndoRedoContext context)
        {
            // Deep copy keeps the re-added item independent of any object still referenced by the
            // command.
            patch.Add(context.GetPropertyName(), PropertyCopyOption.Deep);

            // If there is a Resource Value in backup, check first if it exists
            if (!(context.BackUpValue is ResourceValue resourceValue))
            {
                return;
            }

            // If it exists, nothing to do
            if (_resourceProviderService.DoesResourceExist(resourceValue.DisplayValue, resourceValue.Type))
            {
                return;
            }

            // If it does not exist,  replace the whole context creation
            patch.Replace(context.GetPropertyFullName(), context.BackUpValue);
            // Add it back
            _resourceProviderService.AddResource(resourceValue);
        }

        /// <summary>
        /// Get the patch to apply to an update a single simple property of the target based on the command direction.
        /// </summary>
        /// <returns>The patch to apply for the Redo operation.</returns>
        private IPatch<Target> GetPatchToApplyForRedo()
        {
            IPatch<Target> patch = _patchFactory.CreatePatch<Target>(_id);
            if (!IsList)
            {
                // Simple property update, back to new value
                // We need the new value so we get the context from the command stack.
                patch.Replace(_context.PropertyName, _context.NewValue);
                return patch;
            }

            if (!(_context is ListTargetUndoRedoContext listContext))
            {
                return patch;
            }

            // List property update, back to new value
            if (listContext.IsItemAdded)
            {
                AddItem(patch, listContext);
            }
            else
            {
                RemoveItem(patch, listContext);
            }

            return patch;
        }

        /// <summary>
        /// Indicates the view to navigate to after an undo/redo operation.
        /// </summary>
        /// <returns>The navigation arguments for the view that need to be navigated to after an undo/redo operation.</returns>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Navigation uses the target id and property name, so the view opens on the edited
            // property.
            return TargetViewModelHelper.GeNavigationArgs(_id, _context.PropertyName);
        }

        protected override ObjectType ObjectType => ObjectType.Target;
        #endregion
    }
}
