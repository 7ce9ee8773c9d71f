/*
 * Provides a thin strip that docks to one edge of a form and lets the user drag that edge, or a
 * 15-pixel corner zone at either end of it, to move and resize the form. BorderSide places the
 * strip and sets its docking and cursor; the public Dock and Cursor setters do nothing, so
 * BorderSide is the way to change either. A press records the grab point and which corner, if any,
 * was hit. Moves while pressed resize the form, the release ends the drag, and moves without a
 * press only update the cursor shape.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TortaTor
{
    class ResizeBorder : UserControl
    {
        /// <summary>
        /// Starts docked right, matching the initial _BorderSide; the cursor stays default until
        /// BorderSide is set or the pointer first moves over the strip.
        /// </summary>
        public ResizeBorder()
        {
            BackColor = SystemColors.ActiveBorder;
            base.Dock = DockStyle.Right;
        }

        /// <summary>
        /// Hidden from the designer and given an empty setter, so assignments are ignored; the
        /// strip sets its own cursor through base.Cursor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set { }
        }
        /// <summary>
        /// Ignored for the same reason as Cursor; only BorderSide changes the docking, through
        /// base.Dock.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockStyle Dock
        {
            get { return base.Dock; }
            set {}
        }

        /// <summary>
        /// Gives a strip 3 pixels thick along the current side; for any other side value, a 3 by 3
        /// square.
        /// </summary>
        protected override Size DefaultSize
        {
            get { 
                switch (_BorderSide)
                {
                    case DockStyle.Left :
                        return new Size(3, 100);
                    case DockStyle.Top :
                        return new Size(100, 3);
                    case DockStyle.Right:
                        return new Size(3, 100);
                    case DockStyle.Bottom:
                        return new Size(100, 3);
                }
                return new Size(3, 3);
            }
        }

        /// <summary>
        /// True between a press and its release; it switches OnMouseMove from resizing the form to
        /// updating the cursor.
        /// </summary>
        private bool _MoveInProgress = false;
        private DockStyle _BorderSide = DockStyle.Right;
        /// <summary>
        /// Grab point in this control's client coordinates; OnMouseMove measures each new pointer
        /// position against it.
        /// </summary>
        private Point _ClickLocation = new Point(0, 0);
        /// <summary>
        /// The corner flags are set by OnMouseDown, and only the two belonging to the current side
        /// can be true.
        /// </summary>
        private bool _CornerTopLeftSelected = false;
        private bool _CornerTopRightSelected = false;
        private bool _CornerBottomLeftSelected = false;
        private bool _CornerBottomRightSelected = false;
        /// <summary>
        /// Distance in pixels from either end of the strip within which a hover or press counts as
        /// a corner.
        /// </summary>
        private const int _CornerDelta = 15;

        public DockStyle BorderSide
        {
            get { return _BorderSide; }
            // Moves, sizes and docks the strip in one step while the parent's layout is suspended;
            // without a parent, a 100 by 100 area is assumed. Values other than the four sides
            // change nothing, not even _BorderSide.
            set {
                Size ParentSize;
                if (Parent != null)
                {
                    Parent.SuspendLayout();
                    ParentSize = Parent.Size;
                }
                else
                    ParentSize = new Size(100, 100);
                switch (value)
                {
                    case DockStyle.Left :
                        _BorderSide = value;
                        Size = new Size(3, ParentSize.Height);
                        Location = new Point(0, 0);
                        base.Dock = DockStyle.Left;
                        base.Cursor = Cursors.SizeWE;
                        break;
                    case DockStyle.Top :
                        _BorderSide = value;
                        Size = new Size(ParentSize.Width, 3);
                        Location = new Point(0, 0);
                        base.Dock = DockStyle.Top;
                        base.Cursor = Cursors.SizeNS;
                        break;
                    case DockStyle.Right:
                        _BorderSide = value;
                        Size = new Size(3, ParentSize.Height);
                        // Right and bottom strips are placed 3 pixels in from the far edge, for
                        // example at x = 397 in a parent 400 pixels wide.
                        Location = new Point(ParentSize.Width - 3, 0);
                        base.Dock = DockStyle.Right;
                        base.Cursor = Cursors.SizeWE;
                        break;
                    case DockStyle.Bottom:
                        _BorderSide = value;
                        Size = new Size(ParentSize.Width, 3);
                        Location = new Point(0, ParentSize.Height - 3);
                        base.Dock = DockStyle.Bottom;
                        base.Cursor = Cursors.SizeNS;
                        break;
                    default:
                        break;
                }
                if (Parent != null)
                    Parent.ResumeLayout();
           }
        }

        /// <summary>
        /// Picks the cursor from where the pointer lies along the strip. Example with a left strip
        /// 300 high at Y 0: pointer Y 10 gives 10 &lt; 15, one diagonal; Y 290 gives 300 - 290 = 10
        /// &lt; 15, the other diagonal; Y 150 gives the plain horizontal cursor. The start of the
        /// strip is tested first.
        /// </summary>
        private void CalculateCursorToDisplay(MouseEventArgs e)
        {
            Point PointToCompare = e.Location;

            switch (_BorderSide)
            {
                case DockStyle.Left:
                    if (PointToCompare.Y - Location.Y < _CornerDelta)
                        base.Cursor = Cursors.SizeNWSE;
                    else
                        if (Location.Y + Height - PointToCompare.Y < _CornerDelta)
                            base.Cursor = Cursors.SizeNESW;
                        else
                            base.Cursor = Cursors.SizeWE;
                    break;
                case DockStyle.Top:
                    if (PointToCompare.X - Location.X < _CornerDelta)
                        base.Cursor = Cursors.SizeNWSE;
                    else
                        if (Location.X + Width - PointToCompare.X < _CornerDelta)
                            base.Cursor = Cursors.SizeNESW;
                        else
                            base.Cursor = Cursors.SizeNS;
                    break;
                // The diagonals are mirrored relative to the left side, because the upper end of
                // this strip is the top-right corner.
                case DockStyle.Right:
                    if (PointToCompare.Y - Location.Y < _CornerDelta)
                        base.Cursor = Cursors.SizeNESW;
                    else
                        if (Location.Y + Height - PointToCompare.Y < _CornerDelta)
                            base.Cursor = Cursors.SizeNWSE;
                        else
                            base.Cursor = Cursors.SizeWE;
                    break;
                case DockStyle.Bottom:
                    if (PointToCompare.X - Location.X < _CornerDelta)
                        base.Cursor = Cursors.SizeNESW;
                    else
                        if (Location.X + Width - PointToCompare.X < _CornerDelta)
                            base.Cursor = Cursors.SizeNWSE;
                        else
                            base.Cursor = Cursors.SizeNS;
                    break;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Capturing the mouse keeps move events coming to this control even when the pointer
            // leaves the thin strip during the drag.
            Capture = true;
            _ClickLocation = e.Location;
            _MoveInProgress = true;
            // All flags are cleared first, so a corner from an earlier drag or from another side
            // cannot carry over.
            _CornerTopLeftSelected = false;
            _CornerTopRightSelected = false;
            _CornerBottomLeftSelected = false;
            _CornerBottomRightSelected = false;
            switch (_BorderSide)
            {
                case DockStyle.Left:
                    // Both ends can be flagged when the strip is shorter than 30 pixels;
                    // OnMouseMove then checks the first corner before the second.
                    _CornerTopLeftSelected = (_ClickLocation.Y - Location.Y < _CornerDelta);
                    _CornerBottomLeftSelected = (Location.Y + Height - _ClickLocation.Y < _CornerDelta);
                    break;
                case DockStyle.Top:
                    _CornerTopLeftSelected = (_ClickLocation.X - Location.X < _CornerDelta);
                    _CornerTopRightSelected = (Location.X + Width - _ClickLocation.X < _CornerDelta);
                    break;
                case DockStyle.Right:
                    _CornerTopRightSelected = (_ClickLocation.Y - Location.Y < _CornerDelta);
                    _CornerBottomRightSelected = (Location.Y + Height - _ClickLocation.Y < _CornerDelta);
                    break;
                case DockStyle.Bottom:
                    _CornerBottomLeftSelected = (_ClickLocation.X - Location.X < _CornerDelta);
                    _CornerBottomRightSelected = (Location.X + Width - _ClickLocation.X < _CornerDelta);
                    break;
            }

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_MoveInProgress == true)
            {
                // The local Size and Location hide the control's own properties here, so below
                // they mean the form's size and position as read before this move changes them.
                Size Size = ParentForm.Size;
                Point Location = ParentForm.Location;
                Point ExtraPoint = new Point(0, 0);
                // OffsetSize is how far the pointer has moved from the grab point since the last
                // handled event; Offset is the form's position shifted by that amount.
                Size OffsetSize = new Size(e.Location.X - _ClickLocation.X, e.Location.Y - _ClickLocation.Y);
                Point Offset = new Point(Location.X + OffsetSize.Width, Location.Y + OffsetSize.Height);
                switch (_BorderSide)
                {
                    // Moving the left edge shifts the form by the offset and shrinks it by the
                    // same amount, so the right edge stays in place.
                    case DockStyle.Left:
                        if (_CornerTopLeftSelected == true)
                        {
                            ParentForm.Location = new Point(Offset.X, Offset.Y);
                            ParentForm.Size = new Size(Size.Width - OffsetSize.Width, Size.Height - OffsetSize.Height);
                        }
                        else if (_CornerBottomLeftSelected == true)
                        {
                            ParentForm.Location = new Point(Offset.X, Location.Y);
                            ParentForm.Size = new Size(Size.Width - OffsetSize.Width, Size.Height + OffsetSize.Height);
                            // ExtraPoint records movement along an axis where the strip does not
                            // follow the pointer: here the form grows downward while the strip's
                            // top stays fixed, so the pointer's Y within the strip changes.
                            ExtraPoint.Y = OffsetSize.Height;
                        }
                        else
                        {
                            ParentForm.Location = new Point(Offset.X, Location.Y);
                            ParentForm.Size = new Size(Size.Width - OffsetSize.Width, ParentForm.Height);
                        }
                        break;
                    case DockStyle.Top:
                        if (_CornerTopLeftSelected == true)
                        {
                            ParentForm.Location = new Point(Offset.X, Offset.Y);
                            ParentForm.Size = new Size(Size.Width - OffsetSize.Width, Size.Height - OffsetSize.Height);
                        }
                        else if (_CornerTopRightSelected == true)
                        {
                            ParentForm.Location = new Point(Location.X, Offset.Y);
                            ParentForm.Size = new Size(ParentForm.Width + OffsetSize.Width, ParentForm.Height - OffsetSize.Height);
                            ExtraPoint.X = OffsetSize.Width;
                        }
                        else
                        {
                            ParentForm.Location = new Point(Location.X, Offset.Y);
                            ParentForm.Size = new Size(ParentForm.Width, Size.Height - OffsetSize.Height);
                        }
                        break;
                    case DockStyle.Right:
                        if (_CornerTopRightSelected == true)
                        {
                            ParentForm.Location = new Point(Location.X, Offset.Y);
                            ParentForm.Size = new Size(ParentForm.Width + OffsetSize.Width, ParentForm.Height - OffsetSize.Height);
                        }
                        else if (_CornerBottomRightSelected == true)
                        {
                            // Growing the form to the right carries the strip along with the
                            // pointer, so only the vertical change needs ExtraPoint.
                            ParentForm.Size = new Size(Size.Width + OffsetSize.Width, Size.Height + OffsetSize.Height);
                            ExtraPoint.Y = OffsetSize.Height;
                        }
                        else
                        {
                            ParentForm.Size = new Size(Size.Width + OffsetSize.Width, ParentForm.Height);
                        }
                        break;
                    case DockStyle.Bottom:
                        if (_CornerBottomLeftSelected == true)
                        {
                            ParentForm.Location = new Point(Offset.X, Location.Y);
                            ParentForm.Size = new Size(Size.Width - OffsetSize.Width, Size.Height + OffsetSize.Height);
                        }
                        else if (_CornerBottomRightSelected == true)
                        {
                            ParentForm.Size = new Size(Size.Width + OffsetSize.Width, Size.Height + OffsetSize.Height);
                            ExtraPoint.X = OffsetSize.Width;
                        }
                        else
                        {
                            ParentForm.Size = new Size(Size.Width, Size.Height + OffsetSize.Height);
                        }
                        break;
                }
                // Since e.Location minus OffsetSize is the old grab point, this keeps the grab
                // point and adds ExtraPoint. Example, right strip with the bottom corner grabbed:
                // grab (1, 200), pointer (6, 210), offset (5, 10). The form grows by 5 by 10, the
                // strip moves right by 5, and the grab point becomes (1, 210), which is where the
                // pointer now sits in the strip.
                _ClickLocation = new Point(e.Location.X - OffsetSize.Width + ExtraPoint.X, e.Location.Y - OffsetSize.Height + ExtraPoint.Y);
            }
            else
                CalculateCursorToDisplay(e);
        }

        /// <summary>
        /// Releasing ends the capture and the drag, so later moves only update the cursor.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Capture = false;
            _MoveInProgress = false;
        }
    }
}
