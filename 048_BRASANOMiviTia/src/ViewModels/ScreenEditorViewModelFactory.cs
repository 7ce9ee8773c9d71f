/*
 * Creates screen editor view models by passing every dependency it receives, in the same order, to
 * the ScreenEditorViewModel constructor. The factory holds no state of its own, so each Create
 * call returns a new, independent instance built only from its nine arguments.
 */
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.MiviTia.ViewModels
{
    public class ScreenEditorViewModelFactory : IScreenEditorViewModelFactory
    {
        public IScreenEditorViewModel Create(IGraphicObjectViewModelFactory _graphicObjectViewModelFactory, IGraphicalTargetService graphicalTargetService, ISelectedObjectViewModel _selectedObjVM, IGraphicObjectModelFactory _graphicObjectModelFactory, IObjectSelectionModeGroup _objectSelectionModeGroup, IUndoRedoStack _undoRedoStack, IScreenObjectLimit screenObjectLimit, IAdvancedEditManager advancedEditManager, IContextMenuService contextMenuService)
        {
            return new ScreenEditorViewModel(_graphicObjectViewModelFactory, graphicalTargetService,
                _selectedObjVM, _graphicObjectModelFactory, _objectSelectionModeGroup, _undoRedoStack, screenObjectLimit, advancedEditManager, contextMenuService);
        }
    }
}
