/*
 * Builds an editor view model from nine collaborators: view model and model factories, the
 * graphical target service, selection state and mode group, the undo stack, the object limit, the
 * edit manager and the context menu service.
 */
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Interfaces
{
    public interface IScreenEditorViewModelFactory
    {
        IScreenEditorViewModel Create(IGraphicObjectViewModelFactory _graphicObjectViewModelFactory, IGraphicalTargetService graphicalTargetService, ISelectedObjectViewModel _selectedObjVM, IGraphicObjectModelFactory _graphicObjectModelFactory, IObjectSelectionModeGroup _objectSelectionModeGroup, IUndoRedoStack _undoRedoStack, IScreenObjectLimit screenObjectLimit, IAdvancedEditManager advancedEditManager, IContextMenuService contextMenuService);
    }
}
