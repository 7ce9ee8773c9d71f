/*
 * Renders this container and works out the geometry for dragging and rotating its children.
 * DrawInternal redraws the children, then fills the container's own drawing with a hit-test area
 * and the "View" and "DesignPaint" script hooks; PostDraw fills a separate layer through the
 * "postPaint" hook. PreMoveHandle, PreMoveRotateHandle and PreMoveTo turn a screen drag delta into
 * move or rotate parameters, using GetDisplacement to rotate the delta by the summed rotation of
 * the model and its ancestors. OnModelChildrenChanged and RemoveViewModelChild keep
 * GraphicObjectViewModels and the visual Children in step with the model's child collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.GalbeNor.Models;

namespace BRASANO.GalbeNor.ViewModels
{
    /// <summary>
    /// Represents a ContainerViewModel Models class.
    /// </summary>
    /// <seealso cref="AbstractGraphicObjectViewModel" />

    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {

        #region Methods


        /// <summary>
        /// Draws it rectangle to the visual drawing context.
        /// </summary>
        private void DrawInternal()
        {
            // Children are redrawn before the hidden or collapsed check, so they are refreshed
            // even when this container draws nothing itself.
            DrawChildren();
            using (var drawingContext = RenderOpen())
            {
                // Returning inside the using still closes the context, which leaves this visual
                // with empty content instead of its previous drawing.
                if (IsHidden || IsCollapsed) return;
                // The hit-test area is drawn first, so the script drawings that follow appear
                // above it.
                DrawHitTestArea(drawingContext);                
                var graphic = new Graphic2D(drawingContext);
                var renderer = new GraphicRenderer(graphic, languageInfoProvider); 
                if (VisibleDesignPaint && Script.ContainsKey("View"))
                {
                    Script.Invoke("View", (object)this, renderer);
                }
                
                if (VisibleDesignPaint && Script.ContainsKey("DesignPaint"))
                {
                    Script.Invoke("DesignPaint", (object)this, graphic);
                }
            }
        }

        /// <summary>
        /// Adds the rotation of the model and of every ancestor up to the root, for example 30 on
        /// the parent plus 45 on the model gives 75.
        /// </summary>
        private int GetAncestriesRotationAngle(IPropertyObject root) 
        {
            var angle = 0;
            for (var model = root; model != null; model = model.Parent) {
                angle += GetRotationAngle(model);
            }

            return angle;
        }

        /// <summary>
        /// Without an override angle the object's own rotation is included in the sum. With one,
        /// the override stands in for the object's own rotation. Rotating by the negative angle
        /// expresses the screen delta in the object's rotated axes: at 90, a delta of (10, 0)
        /// becomes (0, -10).
        /// </summary>
        private Point GetDisplacement(IPropertyObject obj, int dx, int dy, int? currenObjectAngle) 
        {
            var angle = 0;
            if (currenObjectAngle != null) 
            {
                if (obj.Parent == null) {
                    angle = (int) currenObjectAngle;
                } else 
                {
                    angle = GetAncestriesRotationAngle(obj) - GetRotationAngle(obj) + (int) currenObjectAngle;
                }
            } else {
                angle = GetAncestriesRotationAngle(obj);
            }

            return new RotateTransform(-(double) angle)
                .Transform(new Point(dx, dy));
        }

        private Point GetDisplacement(IPropertyObject obj, int dx, int dy) 
        {
            return GetDisplacement(obj, dx, dy, null);
        }

        private Point GetDisplacement(IGraphicObjectViewModel obj, int dx, int dy, int? currenObjectAngle) 
        {
            return GetDisplacement(obj.Model, dx, dy, currenObjectAngle);
        }

        private Point GetDisplacement(IGraphicObjectViewModel obj, int dx, int dy) 
        {
            return GetDisplacement(obj, dx, dy, null);
        }

        /// <summary>
        /// Depth-first search that checks the root first and returns the first view model whose
        /// Model equals the given model, or null if none matches or the model is null.
        /// </summary>
        private IGraphicObjectViewModel GetGraphicObjectViewModel(
            IGraphicObjectViewModel root,
            IPropertyObject model)
        {
            if (model == null) 
            {
                return null;
            }

            if (model.Equals(root.Model)) 
            {
                return root;
            }

            if (root.GraphicObjectViewModels != null && root.GraphicObjectViewModels.Count > 0) 
            {
                foreach (var child in root.GraphicObjectViewModels) 
                {
                    var found = GetGraphicObjectViewModel(child, model);
                    if (found != null) 
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only keys matching a property name are used. Nested dictionaries recurse into that
        /// property's value. An IntValue aimed at a bound property is replaced by a clone of the
        /// binding carrying the integer as its Data, and the original binding is not changed.
        /// </summary>
        private void MergeProperties(IPropertyCollectionCore properties, IDictionary<string, object> data) 
        {
            var intProps = new List<KeyValuePair<string, object>>();
            foreach (var item in data) 
            {
                var property = properties.FirstOrDefault(x => x.Name == item.Key);
                if (property == null) 
                {
                    continue;
                }

                if (item.Value is IDictionary<string, object>) 
                {
                    MergeProperties(property.Value as IPropertyCollectionValue, item.Value as IDictionary<string, object>);
                } else 
                {
                    var binding = property.Value as IBinding;
                    var intValue = item.Value as Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.IntValue;
                    if (binding != null && intValue != null) 
                    {
                        var bindingClone = binding.Clone();
                        (bindingClone as IBinding).Data = (int) intValue;
                        intProps.Add(new KeyValuePair<string, object>(item.Key, bindingClone));
                    }
                }
            }

            // The replacements are written after the loop, because assigning into the dictionary
            // while enumerating it would throw.
            foreach (var item in intProps) 
            {
                data[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// Gets the point on the line through a and b that is nearest to p.
        /// </summary>
        private Point NearestPositionOnLine(Point p, Point a, Point b) 
        {
            // Here ap is the direction from a to b and bp is the offset from a to p; a and b must
            // differ or len is zero.
            var ap = new Point(b.X - a.X, b.Y - a.Y);
            var bp = new Point(p.X - a.X, p.Y - a.Y);
            var len = Math.Pow((ap.X * ap.X + ap.Y * ap.Y), 0.5);
            var ab = new Point(ap.X / len, ap.Y / len);
            // d is the signed length of p's projection along the unit direction; for a=(0,0),
            // b=(1,0), p=(3,4) it is 3, giving (3,0).
            var d = ab.X * bp.X + ab.Y * bp.Y;
            return new Point(a.X + ab.X * d, a.Y + ab.Y * d);
        }

        /// <summary>
        /// on children changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModelChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (var item in e.NewItems.OfType<IPropertyObject>())
                        {
                            AddViewModelChild(item);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var oldItem in e.OldItems.OfType<IPropertyObject>())
                        {
                            RemoveViewModelChild(oldItem);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    {
                        // The list is only cleared after the loop, so it is not modified while
                        // being enumerated; each child is removed from the visual tree before it
                        // is disposed.
                        foreach (var child in GraphicObjectViewModels)
                        {
                            if (Children.Contains(child as Visual))
                            {
                                Children.Remove(child as Visual);
                            }

                            child.Dispose();
                        }

                        GraphicObjectViewModels.Clear();
                    }
                    break;
                // Replace and Move leave the view models unchanged.
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        private void PostDraw()
        {
            
            // The post-draw layer is reopened on every call, so its previous content is replaced,
            // or cleared when hidden.
            using (var drawingContext = _postDrawLayer.RenderOpen())
            {                
                if (IsHidden || IsCollapsed) return;
                var graphic = new Graphic2D(drawingContext);
                var renderer = new GraphicRenderer(graphic, languageInfoProvider);

                if (VisibleDesignPaint && Script.ContainsKey("postPaint"))
                {
                    Script.Invoke("postPaint", (object)this, renderer);
                }
                
            }
        }

        private IMoveParams PreMoveHandle(
            IGraphicObjectViewModel obj,
            IObjectLocation location,
            int handle,
            int originX,
            int originY,
            int dx,
            int dy,
            bool firstTime = false,
            IMouseBehaviorStateParameter stateParameter = null) 
        {
            var point = new Point(dx, dy);

            // For side handles the drag is projected onto the rotated horizontal axis: at angle 0
            // a drag of (5, 7) becomes (5, 0).
            if (ObjectHandleHelper.IsLeftOrRightHandle(handle)) {
                var leftRightTransform = new RotateTransform(
                    ObjectHandleHelper.GetAncestriesRotationAngle(obj),
                    0,
                    0);

                var leftRight = NearestPositionOnLine(
                    new Point(dx, dy),
                    leftRightTransform.Transform(new Point(1, 0)),
                    new Point(0, 0));

                point.X = leftRight.X;
                point.Y = leftRight.Y;
            }

            // This check is independent of the previous one, so a handle matching both would be
            // projected onto the vertical axis last.
            if (ObjectHandleHelper.IsTopOrBottomHandle(handle)) {
                var upDownTransform = new RotateTransform(
                    ObjectHandleHelper.GetAncestriesRotationAngle(obj),
                    0,
                    0);
                var upDown = NearestPositionOnLine(
                    new Point(dx, dy),
                    upDownTransform.Transform(new Point(0, 1)),
                    new Point(0, 0));

                point.X = upDown.X;
                point.Y = upDown.Y;
            }

            point = ValidateDragPoint(obj, location, handle, point);

            var newFormDisplacement = GetDisplacement(obj, (int) point.X, (int) point.Y);
            double dX = newFormDisplacement.X;
            double dY = newFormDisplacement.Y;

            var centerX = location.TopLeft.X + location.Width / 2;
            var centerY = location.TopLeft.Y + location.Height / 2;

            double newX = location.TopLeft.X;
            double newY = location.TopLeft.Y;

            // Only left and top handles move the top-left corner; right and bottom handles keep it
            // and pass the delta on as dX and dY.
            if (ObjectHandleHelper.IsLeftSideHandle(handle)) {
                newX += dX;
            }

            if (ObjectHandleHelper.IsTopsideHandle(handle)) {
                newY += dY;
            }

            // The shifted corner is rotated about the old center into screen space.
            var transform = new RotateTransform(GetRotationAngle(obj), centerX, centerY);
            var newTopLeftPosition = transform.Transform(new Point(newX, newY));

            // The second displacement is taken in the parent's rotated frame.
            newFormDisplacement = GetDisplacement(obj.Parent, (int) point.X, (int) point.Y);

            // The pivot moves by half of that displacement, and rotating back about it yields the
            // new unrotated top-left corner; the result is stored as an offset from the old
            // corner.
            var parentCenterX = centerX + (newFormDisplacement.X / 2);
            var parentCenterY = centerY + (newFormDisplacement.Y / 2);
            var revertTransform = new RotateTransform(-1 * GetRotationAngle(obj), parentCenterX, parentCenterY);
            newTopLeftPosition = revertTransform.Transform(newTopLeftPosition);

            // All doubles are truncated toward zero by the int casts.
            return new MoveParams(location, (int) dX, (int) dY, (int) newTopLeftPosition.X - location.TopLeft.X,(int) newTopLeftPosition.Y - location.TopLeft.Y, originX, originY, firstTime) {StateParameter = stateParameter};
        }

        private IRotateParams PreMoveRotateHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int dx, int dy) 
        {
            var displacement = GetDisplacement(obj, dx, dy, location.Angle);
            // RotateCenter is added and subtracted again, so the vector is the handle offset (0,
            // -Height/2 + 10) plus the local drag displacement.
            var vector = location.RotateCenter + new Vector(0, -location.Height / 2 + 10) + new Vector(displacement.X, displacement.Y) - location.RotateCenter;
            // Adding 90 makes straight up zero degrees: with height 100 and no drag the vector is
            // (0, -40), atan2 gives -90, so the angle is 0; dragging 40 to the right gives (40,
            // -40) and 45.
            double angle = Math.Atan2(vector.Y, vector.X) * 180 / Math.PI + 90;

            return new RotateParams(location, (int) angle);
        }

        private IMoveParams PreMoveTo(IPropertyObject obj, IObjectLocation loc, int startX, int startY, int dx, int dy) 
        {
            // The object is not used, and no rotation is applied to the delta; origin is zero and
            // firstTime is false.
            return new MoveParams(loc, startX, startY, dx, dy, 0, 0, false);
        }
         
        /// <summary>
        /// remove child view model
        /// </summary>
        /// <param name="model"></param>
        private void RemoveViewModelChild(IPropertyObject model)
        {
            // The search covers the whole subtree, but removal below only affects this container's
            // own Children and GraphicObjectViewModels.
            var viewModel = GetGraphicObjectViewModel(this, model);
            if (viewModel == null)
            {
                return;
            }

            if (Children.Contains(viewModel as Visual))
            {
                Children.Remove(viewModel as Visual);
            }

            // The view model is disposed before it leaves the list, after it has been taken out of
            // the visual tree.
            viewModel.Dispose();
            GraphicObjectViewModels.Remove(viewModel);
        }

        #endregion
    }
}
