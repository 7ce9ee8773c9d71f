/*
 * Undoes and redoes a change to project settings by handing a stored patch to the project service,
 * and points the undo framework at the project settings view for the changed object. The base
 * class keeps the patch list. Undo and redo each take the patches the base derives for that
 * direction and apply only the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.Project.UndoRedoCommand;

internal class ProjectUpdateByPatchUndoCommand : UpdateByPatchUndoCommand<ProjectSettings>
{
    private readonly IProjectService _projectService;
    private readonly PropertyObject _propertyObject;

    /// <summary>
    /// The base receives null as its model and an empty description string, so the model is kept
    /// here for navigation instead.
    /// </summary>
    public ProjectUpdateByPatchUndoCommand(IProjectService projectService, PropertyObject model,
        IList<PatchInfo> patchesInfo, string propertyName,
        IPatchFactory patchFactory, UndoableAction actionType = UndoableAction.Update) :
        base(null, patchesInfo, new UpdateByPatchDescriptionInfo(string.Empty, propertyName), actionType)
    {
        PatchFactory = patchFactory ?? throw new ArgumentNullException(nameof(patchFactory));
        _projectService = projectService;
        _propertyObject = model ?? throw new ArgumentNullException(nameof(model));
    }

    protected override IPatchFactory PatchFactory { get; }

    protected override NavigateToViewEventArgs GetViewToNavigateOverride()
    {
        var eventArgs = new NavigateToViewEventArgs("ProjectSettingsExplorer");
        if (_propertyObject is null)
        {
            return eventArgs;
        }

        // The identifier carries the object's type, subtype, id and full name, with null as the
        // fourth argument, so the opened view can select that object.
        var objectIdentifier = new NavigationObjectIdentifier(_propertyObject.Type, _propertyObject.SubType,
            _propertyObject.UniqueId,
            null, _propertyObject.FullName);
        eventArgs.ObjectsToNavigate.Add(objectIdentifier);

        return eventArgs;
    }

    protected override ObjectType ObjectType => ObjectType.T2TProject;

    protected override void InternalCleanUp()
    {
    }

    protected override async Task<bool> ConcreteUndoAsync(CancellationToken cancellationToken)
    {
        // Only the first patch returned for undo is applied, and any further ones are ignored. The
        // method returns true once the service call completes, and an exception from the service
        // propagates instead of producing false.
        await _projectService.ApplyPatchToProjectSettingAsync(GetPatchesToApplyForUndo(PatchesInfo).First(), cancellationToken).ConfigureAwait(true);

        return true;
    }

    protected override async Task<bool> ConcreteRedoAsync(CancellationToken cancellationToken)
    {
        await _projectService.ApplyPatchToProjectSettingAsync(GetPatchesToApplyForRedo(PatchesInfo).First(), cancellationToken).ConfigureAwait(true);

        return true;
    }
}
