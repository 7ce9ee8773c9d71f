/*
 * Contract for the view model of one object on the editing surface, which may also hold children.
 * It exposes integer geometry (x, y, actual and desired sizes), flags for hiding, locking, moving,
 * removing and container kinds, and the wrapped IPropertyObject with its properties. Parent and
 * GraphicObjectViewModels form a tree of objects. Moves and handle drags come in families:
 * TestMoveTo and TestMoveHandle return an untyped object, the NeedTestMoveTo and
 * NeedTestMoveHandle flags are named for them, and ApplyMoveTo and ApplyMoveHandle take an untyped
 * functions argument. Align and Distribute return PlacementTransition lists for the given targets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Interfaces.ViewModels;
using BRASANO.MiviTia.Models;
using BRASANO.MiviTia.Models.MouseBehavior;

namespace BRASANO.MiviTia.Interfaces
{
    public interface IGraphicObjectViewModel : IDisposable, IDictionarySerializer
    {
        int ActualHeight { get; set; }
        int ActualWidth { get; set; }
        IHandlerViewModel AdditionalHandler { get; }

        int DesiredHeight { get; }
        int DesiredWidth { get; }
        /// <summary>
        /// The child collection can be replaced as a whole, so code holding an earlier
        /// ObservableCollection instance cannot assume it is still the current one.
        /// </summary>
        ObservableCollection<IGraphicObjectViewModel> GraphicObjectViewModels { get; set; }

        bool IsCollapsed { get; }
        bool IsContainer { get; }
        bool IsDragCopy { get; set; }
        bool IsGroupObject { get; }
        bool IsHidden { get; set; }
        bool IsLocked { get; set; }

        bool IsMovable { get; set; }
        bool IsArrangeLayoutContainer { get; }
        bool IsRemovable { get; set; }
        bool IsScalableContainer { get; }
        bool IsUpdatingRelativeProperty { get; set; }

        IPropertyObject Model { get; }
        IGraphicObjectViewModel MovingObject { get; set; }
        int MovingObjectIndex { get; set; }
        bool NeedTestMoveHandle { get; }
        bool NeedTestMoveTo { get; }
        IGraphicObjectViewModel Parent { get; set; }
        IPropertyCollection Properties { get; }
        object Script { get; set; }
        string Theme { get; }
        bool VisibleDesignPaint { get; set; }
        int x { get; set; }
        int y { get; set; }

        /// <summary>
        /// Maps integer line ids to colors for one handle id. GetOptionalLineThickness returns a
        /// single int thickness.
        /// </summary>
        IDictionary<int, Color> GetOptionalLineIdAndColors(int handleId);
        int GetOptionalLineThickness();
        /// <summary>
        /// interrupter defaults to null here and on most of the other move and handle methods, so
        /// callers may omit it. When it is given, it receives a property collection and a parameter
        /// dictionary.
        /// </summary>
        void AddAdditionalHandle(Point point, IHandlePath handlePath, IMouseBehaviorStateParameter state, IAdvancedEditManager advancedEditManager, System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null);
        void AddCollectionChanged();
        void AdjustBy(IPropertyObject obj, int positionX, int positionY);
        void AdjustPastedObjectsPosition(IEnumerable<IPropertyObject> pastedObjects);
        IList<PlacementTransition> Align(AlignMode mode, IEnumerable<IGraphicObjectViewModel> targets);
        void ApplyMoveHandle(IPropertyObject obj, object functions, System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null);
        void ApplyMoveTo(IPropertyObject obj, object functions, System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null);
        /// <summary>
        /// child defaults to null, so Arrange may be called with geometry alone.
        /// </summary>
        void Arrange(int positionX, int positionY, int width, int height, IGraphicObjectViewModel child = null);
        void ChangeGeometry(int positionX, int positionY);
        IList<PlacementTransition> Distribute(PlacementOrientation orientation, IEnumerable<IGraphicObjectViewModel> targets);
        void DragEnd(IGraphicObjectViewModel obj, IObjectLocation location, MouseBehaviorStateParameter state);
        void Draw();
        /// <summary>
        /// Unlike the other interrupters, this one also receives a leading bool.
        /// </summary>
        void DropAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state, System.Action<bool, IPropertyCollectionCore, IDictionary<string, object>> interrupter = null);
        void DropHandle(IGraphicObjectViewModel obj, IObjectLocation location, IMouseBehaviorStateParameter state);
        /// <summary>
        /// callback has the same shape as interrupter and is also optional.
        /// </summary>
        void ExecuteCommand(string command, IDictionary<string, object> parameters, System.Action<IPropertyCollectionCore, IDictionary<string, object>> callback = null);
        bool GetIndicatorReadOnly(IGraphicObjectViewModel child, string property);
        object GetIndicatorValue(IGraphicObjectViewModel child, string property);
        string GetOperationKey(IMouseBehaviorStateParameter stateParameter);
        Transform GetTransform();
        object GetUpdateProperties(object parameters = null);
        bool IsScriptEnabled(string key);
        /// <summary>
        /// Moves one handle id by deltaX and deltaY. MoveAdditionalHandlePath below takes a start
        /// and an end handle id instead.
        /// </summary>
        void MoveAdditionalHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY, bool firstTime, IMouseBehaviorStateParameter stateParameter, System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null);
        void MoveAdditionalHandlePath(IGraphicObjectViewModel obj, IObjectLocation location, int startHandleId, int endHandleId, int deltaX, int deltaY, bool firstTime, IMouseBehaviorStateParameter stateParameter, System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null);
        /// <summary>
        /// MoveHandle and MoveTo take no state parameter and no interrupter, unlike the
        /// additional-handle methods.
        /// </summary>
        void MoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int deltaX, int deltaY);
        void MoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY);
        void RemoveAdditionalHandle(int handleId, IMouseBehaviorStateParameter stateParameter, System.Action<IPropertyCollectionCore, IDictionary<string, object>> interrupter = null);
        void ArrangeLayout(string propName);
        void RemoveCollectionChanged();
        void SetIndicatorValue(IGraphicObjectViewModel child, string property, object value);
        /// <summary>
        /// The generic overload takes both the old and the new value, while the overload above
        /// takes only the new value as an object.
        /// </summary>
        void SetIndicatorValue<T>(IGraphicObjectViewModel child, string property, T oldValue, T newValue);
        void SetState(int state);
        object TestMoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int positionX, int positionY, int deltaX, int deltaY);
        object TestMoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY);
        /// <summary>
        /// Uses the Try pattern. The language forces filter to be assigned even when the result is
        /// false, so check the bool before using filter.
        /// </summary>
        bool TryGetContextMenuFilter(object hitObject, object parameters, out IDictionary<string, object> filter);
        /// <summary>
        /// caller and option default to null.
        /// </summary>
        void UpdateRelativeProperty(string propName, IGraphicObjectViewModel caller = null, object option = null);
    }
}
