/*
 * Contract for the screen editor. It holds the target screen, the active container, the selected
 * objects and selection area, the zoom through SelectedScaleValue and fit-to-screen, and the grid
 * snapping setting. AddObject wraps a property model in a graphic view model and, unless
 * pushUndoRedoStack is false, pushes onto the undo stack. CreateUndoableCommand is a settable
 * factory that turns UndoableCommandArgs into commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Models;
using Microsoft.Practices.Prism.Commands;
using BRASANO.MiviTia.Events;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Interfaces
{
    public interface IScreenEditorViewModel
    {
        Func<UndoableCommandArgs, UndoableCommand> CreateUndoableCommand { get; set; }
        ObjectSelectionMode CurrentSelectionMode { get; set; }

        /// <summary>
        /// Pairs with the IsArrangeSuspendedChanged event declared below.
        /// </summary>
        bool IsArrangeSuspended { get; set; }

        bool IsFitToScreen { get; set; }
        bool IsScreenSelected { get; }
        bool IsScriptSelected { get; }

        IGraphicObjectViewModel ActiveContainer { get; }
        DelegateCommand<object> AdjustXCommand { get; }
        DelegateCommand<object> AdjustYCommand { get; }
        Rect SelectArea { get; }
        ObservableCollection<IGraphicObjectViewModel> SelectedObjects { get; }
        ISelectedObjectViewModel SelectedObjVM { get; }
        double SelectedScaleValue { get; set; }
        bool SnapGrid { get; }
        IScreen TargetScreen { get; set; }

        event EventHandler IsArrangeSuspendedChanged;

        event EventHandler<ContextMenuOpeningEventArgs> ContextMenuOpening;

        IGraphicObjectViewModel AddObject(IPropertyObject obj, bool pushUndoRedoStack = true);
        /// <summary>
        /// Takes a drop point plus separate screen and object offsets in x and y.
        /// </summary>
        void ArrangeAddedObject(Point point, int screenOffsetX, int screenOffsetY, int objectOffsetX, int objectOffsetY);
        void BringObjectToView();
        void DropSelectAdditionalHandle(IEnumerable<ISelectLayer> layers, IMouseBehaviorStateParameter stateParameter);
        void FitToScreen();
        void InvalidateScreen();
        string LocalizeOperationName(IGraphicObjectViewModel obj, string key);
        /// <summary>
        /// Delivers its result to a callback that receives an object array, not through a return
        /// value.
        /// </summary>
        void OnContextMenuOpening(object sender, IMouseBehaviorStateParameter stateParameter, System.Action<object[]> callback);
        void ScreenTypeChangedBehavior(ScreenTypes type);
        void SelectObject(ObservableCollection<IPropertyObject> objectList);
        void SetState(int state);
        void SetTheme(string theme);
        void UnselectAllObjects();
    }


}
