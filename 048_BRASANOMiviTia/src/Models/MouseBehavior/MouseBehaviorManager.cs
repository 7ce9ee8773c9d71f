/*
 * Routes mouse input on a WPF visual tree to behavior delegates supplied by an
 * IMouseBehaviorAction core. A button press resolves the object under the click with WPF hit
 * tests. It then builds a worker whose delegates are picked by the interfaces that object
 * implements. Later drag and button-up events call the same worker with one shared
 * MouseBehaviorStateParameter. That parameter is replaced on each button press, changed while
 * dragging and releasing, and the worker is dropped on release. The caller's SelectionRectangle
 * and SelectedObjectValue_X/Y steer which object a press picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.Models.MouseBehavior
{
    public class MouseBehaviorManager
    {
        /// <summary>
        /// The factory table must exist before any SetWorker call, so it is built here; a null
        /// worker means no gesture is in progress.
        /// </summary>
        public MouseBehaviorManager(IMouseBehaviorAction argCore)
        {
            this.worker = null;
            this.param = new MouseBehaviorStateParameter();
            this.core = argCore;
            InitializeCreateWorkerFunc();
        }

        public int SelectedObjectValue_X
        {
            get
            {
                return selectedObjectValue_X;
            }
            set
            {
                this.selectedObjectValue_X = value;
            }
        }

        public int SelectedObjectValue_Y
        {
            get
            {
                return selectedObjectValue_Y;
            }
            set
            {
                this.selectedObjectValue_Y = value;
            }
        }

        public RectangleGeometry SelectionRectangle
        {
            get
            {
                return this.selectionRectangle;
            }
            set
            {
                this.selectionRectangle = value;
            }
        }

        /// <summary>
        /// True from a press that resolved a handled object (or started a pan) until button-up or
        /// ClearMouseBehavior resets the worker.
        /// </summary>
        public bool IsHit
        {
            get { return this.worker != null; }
        }

        /// <summary>
        /// Ends the gesture without calling LeftButtonUpAction, unlike OnMouseLeftButtonUp.
        /// </summary>
        public void ClearMouseBehavior()
        {
            this.param.Dragging = false;
            this.param.MovedObject = false;
            this.worker = null;
        }

        /// <summary>
        /// Hit tests at param.ClickPoint, so param must already be set by a button-down handler. A
        /// point pass runs first; if it ends on a select layer or handle path layer, that result
        /// returns at once. Otherwise a geometry pass collects graphic objects and one is chosen
        /// from them.
        /// </summary>
        public object GetHitObject(Visual argVisual, Func<HitTestResult, HitTestResultBehavior> resultCallback)
        {
            object resultObject = null;
            object objForPointWithinSelectionRectangle = null;
            // The captured local is written on every visit, so after the hit test it holds the
            // last visual reached, unwrapped to its graphic object when it came from a layer.
            Func<HitTestResult, HitTestResultBehavior> tempResultCallback = result => GetHitTestResultForPoint(resultCallback, result, out objForPointWithinSelectionRectangle);

            var listOfGraphicObjects = new List<IGraphicObjectViewModel>();

            Func<HitTestResult, HitTestResultBehavior> callback = result =>
            {
                // Overwritten on each visit, so after HitTest it holds the visual where the walk
                // stopped or the last one visited.
                resultObject = result.VisualHit;
                HitTestResultBehavior resultBehavior;
                if (TryGetResultBehaviorByObject(resultObject, listOfGraphicObjects, out resultBehavior))
                    return resultBehavior;

                return resultCallback.Invoke(result);
            };

            VisualTreeHelper.HitTest(argVisual, null, new HitTestResultCallback(callback), new PointHitTestParameters(this.param.ClickPoint));

            // A graphic object collected during this pass, such as the one behind a select layer,
            // wins over the layer itself.
            if (resultObject is ISelectLayer || resultObject is IHandlePathLayer)
            {
                if (listOfGraphicObjects.Any())
                    resultObject = listOfGraphicObjects.First();

                return resultObject;
            }

            HitTestParameters parameter;
            // Inside the selection rectangle the whole rectangle is tested, so every object under
            // it is gathered; elsewhere only a small geometry around the click is tested.
            if (this.SelectionRectangle != null && this.SelectionRectangle.FillContains(this.param.ClickPoint))
                parameter = new GeometryHitTestParameters(this.SelectionRectangle);
            else
                parameter = new GeometryHitTestParameters(HostContainerHelper.GetHitTestGeometry(param.ClickPoint));

            // Drops the first pass's entries so the geometry pass starts from an empty list.
            listOfGraphicObjects.Clear();

            VisualTreeHelper.HitTest(argVisual, null, new HitTestResultCallback(callback), parameter);

            // A third point-sized pass finds the object directly under the cursor; a movable one
            // wins, otherwise the collected object whose x and y match SelectedObjectValue_X/Y is
            // used, which can be null.
            if (this.SelectionRectangle != null && this.SelectionRectangle.FillContains(this.param.ClickPoint))
            {
                parameter = new GeometryHitTestParameters(HostContainerHelper.GetHitTestGeometry(param.ClickPoint));
                VisualTreeHelper.HitTest(argVisual, null, new HitTestResultCallback(tempResultCallback), parameter);
                
                var objectForPointWithinSelectionRectangle = objForPointWithinSelectionRectangle as IGraphicObjectViewModel;
                
                if (objectForPointWithinSelectionRectangle != null &&
                    objectForPointWithinSelectionRectangle.IsMovable)
                    resultObject = objectForPointWithinSelectionRectangle;
                else
                    resultObject = listOfGraphicObjects.FirstOrDefault(item => item.x == this.SelectedObjectValue_X && item.y == this.SelectedObjectValue_Y);
            }
            else if (listOfGraphicObjects.Count == 1)
                resultObject = listOfGraphicObjects.First();
            else if (listOfGraphicObjects.Count > 1)
            {
                // With two or more hits, the first non-movable item whose model is not marked as a
                // system object is dropped. For example, [container, movable shape] returns the
                // shape. Removing at most one of two or more items leaves First safe.
                var item = listOfGraphicObjects.FirstOrDefault(x => x.IsMovable == false && ((x.Model is ISystemProperties) == false || (x.Model as ISystemProperties).IsSystem == false));
                listOfGraphicObjects.Remove(item);
                resultObject = listOfGraphicObjects.First();
            }

            return resultObject;
        }

        /// <summary>
        /// Moves are ignored when no worker exists. The *KeyDragging flags are refreshed on every
        /// move, separately from the flags captured at the press. A released left button only
        /// clears Dragging and skips DraggingAction.
        /// </summary>
        public void OnDragging(Point argPoint, MouseEventArgs e)
        {
            if (this.worker == null)
                return;

            this.param.IsAltKeyDragging = this.core.IsAltKey();
            this.param.IsControlKeyDragging = this.core.IsControlKey();
            this.param.IsShiftKeyDragging = this.core.IsShiftKey();
            this.param.IsSpaceKeyDragging = this.core.IsSpaceKey();

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
            {
                this.param.Dragging = false;
                return;
            }

            Dragging(argPoint);
        }

        /// <summary>
        /// The hit test is repeated after the first down action. If the object under the click is
        /// then a different reference, a fresh parameter records the first target as OldObject. The
        /// second object's worker then replaces the first one and its own down action runs.
        /// </summary>
        public void OnMouseLeftButtonDown(Visual argVisual, Point argPoint, Func<HitTestResult, HitTestResultBehavior> resultCallback)
        {
            this.param = new MouseBehaviorStateParameter()
            {
                Dragging = false,
                ClickPoint = argPoint,
                DragPoint = argPoint,
                IsAltKey = this.core.IsAltKey(),
                IsControlKey = this.core.IsControlKey(),
                IsShiftKey = this.core.IsShiftKey(),
                IsSpaceKey = this.core.IsSpaceKey()
            };

            var newObj = GetHitObject(argVisual, resultCallback);
            SetWorker(newObj);
            if (this.worker != null && this.worker.LeftButtonDownAction != null)
                this.worker.LeftButtonDownAction(this.param);

            var tempObj = GetHitObject(argVisual, resultCallback);
            if (!ReferenceEquals(tempObj, newObj))
            {
                this.param = new MouseBehaviorStateParameter()
                {
                    Dragging = false,
                    ClickPoint = argPoint,
                    DragPoint = argPoint,
                    OldObject = newObj,
                    IsAltKey = this.core.IsAltKey(),
                    IsControlKey = this.core.IsControlKey(),
                    IsShiftKey = this.core.IsShiftKey(),
                    IsSpaceKey = this.core.IsSpaceKey()
                };

                SetWorker(tempObj);
                if (this.worker != null && this.worker.LeftButtonDownAction != null)
                    this.worker.LeftButtonDownAction(this.param);
            }
        }

        /// <summary>
        /// DragPoint is set before the up action so the action sees the release position; the
        /// gesture state is then reset.
        /// </summary>
        public void OnMouseLeftButtonUp(Point argPoint)
        {
            if (this.worker == null)
                return;

            this.param.DragPoint = argPoint;

            if (this.worker.LeftButtonUpAction != null)
                this.worker.LeftButtonUpAction(this.param);

            this.param.Dragging = false;
            this.param.MovedObject = false;
            this.worker = null;
        }

        /// <summary>
        /// Resolves the target like a left press but only opens the context menu; the worker stays
        /// set, so IsHit remains true afterwards.
        /// </summary>
        public void OnMouseRightButtonDown(Visual argVisual, Point argPoint, Func<HitTestResult, HitTestResultBehavior> resultCallback)
        {
            this.param = new MouseBehaviorStateParameter()
            {
                Dragging = false,
                ClickPoint = argPoint,
                DragPoint = argPoint,
                IsAltKey = this.core.IsAltKey(),
                IsControlKey = this.core.IsControlKey(),
                IsShiftKey = this.core.IsShiftKey(),
                IsSpaceKey = this.core.IsSpaceKey()
            };

            var newObj = GetHitObject(argVisual, resultCallback);
            SetWorker(newObj);

            if (this.worker?.ContextMenuOpeningAction != null)
            {
                this.worker.ContextMenuOpeningAction(this.param);
            }
        }

        /// <summary>
        /// Picks the first table key, in dictionary enumeration order, among the interfaces the
        /// object's runtime type implements. Null or unregistered objects give no worker.
        /// </summary>
        private IMouseBehaviorState CreateWorker(object obj)
        {
            if (obj == null)
                return null;

            var validType = this.createWorkerFunc.Keys.FirstOrDefault(x => obj.GetType().GetInterfaces().Contains(x));

            if (validType == null)
                return null;

            return this.createWorkerFunc[validType](obj);
        }

        /// <summary>
        /// Movable and non-movable objects share the down action but differ in drag and release
        /// handling.
        /// </summary>
        private IMouseBehaviorState CreateWorkerForIGraphicObjectViewModel(object startingPointObject)
        {
            var graphicObject = startingPointObject as IGraphicObjectViewModel;

            if (graphicObject == null)
                return null;

            if (graphicObject.IsMovable)
            {
                return  new MouseBehaviorState()
                {
                    LeftButtonDownAction = this.core.GraphicObject_LeftButtonDown,
                    DraggingAction = this.core.MovableGraphicObject_Dragging,
                    LeftButtonUpAction = this.core.MovableGraphicObject_LeftButtonUp
                };
            }
            else
            {
                return  new MouseBehaviorState()
                {
                    LeftButtonDownAction = this.core.GraphicObject_LeftButtonDown,
                    DraggingAction = this.core.ContainerGraphicObject_Dragging,
                    LeftButtonUpAction = this.core.ContainerGraphicObject_LeftButtonUp
                };
            }
        }

        /// <summary>
        /// No up action is set, so a release on a handle path only resets the gesture state.
        /// </summary>
        private IMouseBehaviorState CreateWorkerForIHandlePathLayer(object startingPointObject)
        {
            if (!(startingPointObject is IHandlePathLayer))
                return null;

            return  new MouseBehaviorState()
            {
                LeftButtonDownAction = this.core.HandlePath_LeftButtonDown,
                ContextMenuOpeningAction = this.core.HandlePath_ContextMenuOpening,
                DraggingAction = this.core.HandlePath_Dragging
            };
        }

        /// <summary>
        /// Objects implementing IMouseBehaviorAction get the outside-screen press action with the
        /// container drag and release actions.
        /// </summary>
        private IMouseBehaviorState CreateWorkerForIMouseBehaviorAction(object startingPointObject)
        {
            if (!(startingPointObject is IMouseBehaviorAction))
                return null;

            return  new MouseBehaviorState()
            {
                LeftButtonDownAction = this.core.OutsideScreen_LeftButtonDown,
                DraggingAction = this.core.ContainerGraphicObject_Dragging,
                LeftButtonUpAction = this.core.ContainerGraphicObject_LeftButtonUp
            };
        }

        private IMouseBehaviorState CreateWorkerForISelectLayer(object startingPointObject)
        {
            if (!(startingPointObject is ISelectLayer))
                return null;

            return new MouseBehaviorState()
            {
                LeftButtonDownAction = this.core.Handle_LeftButtonDown,
                DraggingAction = this.core.Handle_Dragging,
                LeftButtonUpAction = this.core.Handle_LeftButtonUp,
                ContextMenuOpeningAction = this.core.Handle_ContextMenuOpening
            };
        }

        /// <summary>
        /// Dragging is set to true only after the action runs, so the first DraggingAction of a
        /// gesture sees false and can tell the drag has just begun.
        /// </summary>
        private void Dragging(Point argPoint)
        {
            this.param.DragPoint = argPoint;

            if (this.worker != null && this.worker.DraggingAction != null)
                this.worker.DraggingAction(this.param);

            this.param.Dragging = true;
        }

        /// <summary>
        /// With the space key held outside marquee mode, a pan-only worker replaces any hit-based
        /// worker.
        /// </summary>
        [CoverageExclude]
        private bool DragPan()
        {
            if (this.core.ObjectSelectionMode != ObjectSelectionMode.Marquee && this.core.IsSpaceKey())
            {
                this.worker = new MouseBehaviorState()
                {
                    DraggingAction = this.core.Pan_Dragging
                };

                return true;
            }
            return false;
        }

        /// <summary>
        /// When the core also implements IHandleHelper and a handle lies at the click point, the
        /// walk stops. Otherwise the object is collected. Inside the selection rectangle it is
        /// added again and the walk continues so every object under the rectangle is gathered;
        /// elsewhere it stops at the first.
        /// </summary>
        private HitTestResultBehavior GetHitTestResult(object visualHitObject, List<IGraphicObjectViewModel> listOfGraphicObejcts)
        {
            var core = this.core as Interfaces.Internal.IHandleHelper;

            if (core != null)
            {
                if (core.GetCurrentSelectedHandle(visualHitObject as IGraphicObjectViewModel, this.param.ClickPoint) > -1)
                    return HitTestResultBehavior.Stop;

                if (visualHitObject != null)
                    listOfGraphicObejcts.Add(visualHitObject as IGraphicObjectViewModel);
            }

            if (this.SelectionRectangle != null && this.SelectionRectangle.FillContains(this.param.ClickPoint))
            {
                listOfGraphicObejcts.Add(visualHitObject as IGraphicObjectViewModel);
                return HitTestResultBehavior.Continue;
            }
            
            return HitTestResultBehavior.Stop;
        }

        /// <summary>
        /// Used for the point pass inside the selection rectangle. Ignored visuals are skipped, and
        /// layers are unwrapped to their graphic object, ending the walk. Other visuals go to the
        /// caller's callback, with objForPoint left as the raw visual.
        /// </summary>
        private HitTestResultBehavior GetHitTestResultForPoint(Func<HitTestResult, HitTestResultBehavior> resultCallback, HitTestResult result, out object objForPoint)
        {
            objForPoint = result.VisualHit;

            if (objForPoint is IIgnoreHitTest)
                return HitTestResultBehavior.Continue;

            if (objForPoint is ISelectLayer)
            {
                objForPoint = ((ISelectLayer)objForPoint).GraphicObject;
                return HitTestResultBehavior.Stop;
            }

            if (objForPoint is IWrappedGraphicObjectViewModelLayer)
            {
                IWrappedGraphicObjectViewModelLayer layer = objForPoint as IWrappedGraphicObjectViewModelLayer;
                objForPoint = layer.WrappedGraphicObjectViewModel;
                return HitTestResultBehavior.Stop;
            }

            return resultCallback(result);
        }

        /// <summary>
        /// Maps each handled interface to the factory that builds its worker; CreateWorker searches
        /// these keys.
        /// </summary>
        private void InitializeCreateWorkerFunc()
        {
            this.createWorkerFunc = new Dictionary<Type, Func<object, IMouseBehaviorState>>
            {
                {typeof (IGraphicObjectViewModel), CreateWorkerForIGraphicObjectViewModel},
                {typeof (ISelectLayer), CreateWorkerForISelectLayer},
                {typeof (IHandlePathLayer), CreateWorkerForIHandlePathLayer},
                {typeof (IMouseBehaviorAction), CreateWorkerForIMouseBehaviorAction}
            };
        }

        /// <summary>
        /// Clears the worker first so an unresolved object leaves no worker from the previous
        /// gesture. When panning, StartingPointObject is not set and the hit object is ignored.
        /// </summary>
        [CoverageExclude]
        private void SetWorker(object argObj)
        {
            worker = null;

            if (DragPan())
                return;

            this.param.StartingPointObject = argObj;

            worker = CreateWorker(argObj);
        }

        /// <summary>
        /// Returns false for visuals matching none of these interfaces, so the caller falls back to
        /// its resultCallback. Layer types are checked before IGraphicObjectViewModel so that
        /// wrappers get unwrapped.
        /// </summary>
        private bool TryGetResultBehaviorByObject(object obj, List<IGraphicObjectViewModel> listOfGraphicObjects, out HitTestResultBehavior resultBehavior)
        {
            var result = false;
            resultBehavior = HitTestResultBehavior.Stop;

            if (obj is IIgnoreHitTest)
            {
                resultBehavior = HitTestResultBehavior.Continue;
                result = true;
            }
            else if (obj is ISelectLayer)
            {
                resultBehavior = this.GetHitTestResult(((ISelectLayer)obj).GraphicObject, listOfGraphicObjects);
                result = true;
            }
            else if (obj is IWrappedGraphicObjectViewModelLayer)
            {
                IWrappedGraphicObjectViewModelLayer layer = obj as IWrappedGraphicObjectViewModelLayer;

                if (layer != null)
                {
                    obj = layer.WrappedGraphicObjectViewModel;
                    resultBehavior = this.GetHitTestResult(obj, listOfGraphicObjects);
                    result = true;
                }
            }
            else if (obj is IGraphicObjectViewModel)
            {
                var graphicObject = obj as IGraphicObjectViewModel;
                listOfGraphicObjects.Add(graphicObject);
                // Continue lets overlapping objects below this one be collected too.
                resultBehavior = HitTestResultBehavior.Continue;
                result = true;
            }
            else if (obj is IHandlePathLayer)
            {
                resultBehavior = HitTestResultBehavior.Stop;
                result = true;
            }
            return result;
        }

        private Dictionary<Type, Func<object, IMouseBehaviorState>> createWorkerFunc;
        private IMouseBehaviorAction core;
        /// <summary>
        /// Replaced on each button press and passed by reference to every delegate of the current
        /// gesture.
        /// </summary>
        private MouseBehaviorStateParameter param;

        /// <summary>
        /// Compared with the collected objects' x values when a click inside the selection
        /// rectangle falls on no movable object.
        /// </summary>
        private int selectedObjectValue_X;

        private int selectedObjectValue_Y;

        private RectangleGeometry selectionRectangle;
        /// <summary>
        /// Non-null only during a gesture; built by SetWorker, or by DragPan for panning.
        /// </summary>
        private IMouseBehaviorState worker;
    }
}
