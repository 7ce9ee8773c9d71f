/*
 * Changes a resource-valued property of screen elements and keeps the associated resources in step
 * with it. Undo and redo both first ask the shared MultiResourceValueChangeCommandManager to move
 * the affected objects' resources from one value set to the other. The base command then applies
 * the property values. The manager is required at construction and released on CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Implements the command for screen element change resource.
    /// </summary>
    internal class ResourceValueChangeCommand : ScreenElementPropertyChangeCommand
    {
        /// <summary>
        /// Helper that moves resources between the old and new values. It is set once in the
        /// constructor and cleared by CleanUp.
        /// </summary>
        private MultiResourceValueChangeCommandManager _resourceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceValueChangeCommand"/> class.
        /// </summary>
        /// <param name="setValueParams">The screen element setValue parameters.</param>
        /// <param name="screenId">The Screen id.</param>
        /// <param name="resourceManager">The resource manager.</param>
        public ResourceValueChangeCommand(ApplyPatchParams setValueParams, Guid screenId, MultiResourceValueChangeCommandManager resourceManager)
            : base(setValueParams, screenId)
        {
            // A null manager is rejected at once, since every undo and redo depends on it.
            this._resourceManager = resourceManager ?? throw new ArgumentNullException(nameof(resourceManager));
        }

        /// <inheritdoc/>
        protected override async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // Update resources
            await this._resourceManager.UpdateResourcesAsync(this.ObjectIds, this.NewValues, this.OldValues).ConfigureAwait(true);

            // Resources are switched back to the old values before the property itself is
            // reverted.
            return await base.PerformUndoOverrideAsync(editorContext, elements).ConfigureAwait(true);
        }

        /// <inheritdoc/>
        protected override async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // Update resources
            await this._resourceManager.UpdateResourcesAsync(this.ObjectIds, this.OldValues, this.NewValues).ConfigureAwait(true);
            // Mirrors undo: resources move from the old values to the new ones before the base
            // command applies the new property values.
            return await base.PerformRedoOverrideAsync(editorContext, elements).ConfigureAwait(true);
        }

        /// <inheritdoc/>
        public override void CleanUp()
        {
            // After CleanUp this command can no longer undo or redo, because both steps use the
            // manager.
            this._resourceManager = null;
            base.CleanUp();
        }
    }
}
