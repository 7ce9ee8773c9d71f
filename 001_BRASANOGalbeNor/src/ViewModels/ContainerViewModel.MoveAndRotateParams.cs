/*
 * Supporting members of the container view model for mouse-driven editing. A subscription forwards
 * changes in the model's property-object collection to OnModelChildrenChanged. A clamp keeps a
 * handle drag from pushing an edge past the opposite edge. Small parameter objects carry move and
 * rotate deltas. ValidateDragPoint works in the object's own unrotated frame, so it undoes the
 * combined ancestor rotation, clamps, then reapplies the rotation. The parameter classes are
 * private and are read through their internal interfaces, so only the move state parameter can
 * change after construction.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.Logging;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.GalbeNor.Interfaces.Models;

namespace BRASANO.GalbeNor.ViewModels
{
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        private void SubscribeCollectionChanged()
        {
            // Keeps the subscription in collectionHandler; each collection-change event arrives as
            // a sender/args pattern that is unpacked for OnModelChildrenChanged.
            collectionHandler =
                Model.PropertyObjects.CollectionChangedPatternAsObservable()
                    .Subscribe(e => OnModelChildrenChanged(e.Sender, e.EventArgs));
        }

        private Point ValidateDragPoint(
            IGraphicObjectViewModel obj, IObjectLocation location, int handle, Point d)
        {
            // Rotating by the negated ancestor angle turns the delta d into the object's local
            // axes, where width lines up with X and height with Y.
            RotateTransform rt = new RotateTransform(-ObjectHandleHelper.GetAncestriesRotationAngle(obj));

            Point pt = rt.Transform(d);

            if (ObjectHandleHelper.IsLeftSideHandle(handle))
            {
                // A left handle moved right by more than the width would cross the right edge, so
                // it stops 2 short of it, e.g. width 100 and pt.X 130 give 98.
                if (pt.X > location.Width)
                    pt.X = location.Width - 2;
            }

            if (ObjectHandleHelper.IsRightSideHandle(handle))
            {
                // Mirror of the left case: a right handle dragged left past -width stops at -width
                // + 2, e.g. width 100 and pt.X -150 give -98.
                if (pt.X < -location.Width)
                    pt.X = -location.Width + 2;
            }

            if (ObjectHandleHelper.IsTopsideHandle(handle))
            {
                // Same rule on the vertical axis, so a top handle cannot be dragged below the
                // bottom edge.
                if (pt.Y > location.Height)
                    pt.Y = location.Height - 2;
            }

            if (ObjectHandleHelper.IsBottomSideHandle(handle))
            {
                if (pt.Y < -location.Height)
                    pt.Y = -location.Height + 2;
            }

            rt.Angle = rt.Angle * -1;
            // Flipping the angle's sign lets the same transform rotate the clamped delta back into
            // the parent's frame.
            pt = rt.Transform(pt);

            return new Point(pt.X, pt.Y);
        }

        private sealed class PostDrawLayer : DrawingVisual, IIgnoreHitTest
        {
            public PostDrawLayer()
            {
            }
        }

        private class MoveParams : IMoveParams
        {
            public MoveParams(IObjectLocation loc, int x, int y, int tldx, int tldy, int ox = 0, int oy = 0, bool firstTime = false)
            {
                Location = loc;
                Dx = x;
                Dy = y;
                TopLeftDx = tldx;
                TopLeftDy = tldy;
                OriginX = ox;
                OriginY = oy;
                FirstTime = firstTime;
            }

            public int Dx { get; private set; }
            public int Dy { get; private set; }
            public bool FirstTime { get; private set; }
            public IObjectLocation Location { get; private set; }
            public int OriginX { get; private set; }
            public int OriginY { get; private set; }

            /// <summary>
            /// Unlike the other members this has a public setter, so it is filled in after the
            /// object is constructed.
            /// </summary>
            public IMouseBehaviorStateParameter StateParameter { get; set; }

            public int TopLeftDx { get; private set; }
            public int TopLeftDy { get; private set; }
        }

        private class RotateParams : IRotateParams
        {
            public RotateParams(IObjectLocation location, int da)
            {
                // Angle and centre are copied when the object is created, so the rotation works
                // from the starting pose even if the location changes during the drag.
                OriginalAngle = location.Angle;
                Center = location.RotateCenter;
                Da = da;
            }

            public Point Center { get; private set; }

            public int Da { get; private set; }

            public int OriginalAngle { get; private set; }
        }

        internal interface IMoveParams
        {
            int Dx { get; }
            int Dy { get; }
            bool FirstTime { get; }
            IObjectLocation Location { get; }
            int OriginX { get; }
            int OriginY { get; }
            IMouseBehaviorStateParameter StateParameter { get; }
            int TopLeftDx { get; }
            int TopLeftDy { get; }
        }

        internal interface IRotateParams
        {
            Point Center { get; }

            int Da { get; }

            int OriginalAngle { get; }
        }
    }
}
