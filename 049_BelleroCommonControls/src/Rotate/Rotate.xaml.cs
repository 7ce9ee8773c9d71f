/*
 * Lets the user set an integer Angle by dragging the mouse around the control's centre.
 * OnMouseDown captures the mouse and records the start vector from rotateCenter and the current
 * Angle. OnMouseMove adds the signed angle swept since then, wraps it into 0–359 and snaps it to
 * the nearest multiple of Step. OnMouseUp or a lost capture ends the drag. Every Angle assignment
 * is coerced into 0–359 before AngleChange raises ValueChanged, and rotateCenter is refreshed on
 * each resize.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.CommonControls.Rotate
{
    public partial class Rotate : UserControl
    {
        /// <summary>
        /// Snap increment in degrees; it must be positive, because zero makes the % in OnMouseMove
        /// throw DivideByZeroException.
        /// </summary>
        public int Step { get; set; } = 1;

        public Rotate()
        {
            this.InitializeComponent();
        }

        public event EventHandler<RoutedPropertyChangedEventArgs<double>> ValueChanged;

        public int Angle
        {
            get => (int)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        /// <summary>
        /// Coercion runs before AngleChange, so ValueChanged always sees wrapped values, and
        /// two-way binding by default sends dragged angles back to a bound source.
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(int), typeof(Rotate),
                new FrameworkPropertyMetadata(
                    0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsRender,
                    AngleChange,
                    CoerceValueCallback));

        /// <summary>
        /// Drag state: isRotating gates OnMouseMove, and the mouse-down vector and angle are the
        /// fixed reference that each move is measured against.
        /// </summary>
        private bool isRotating;
        private double mouseDownAngle;
        private Vector mouseDownVector;
        private Point rotateCenter;

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // Ends the drag when capture is lost without a mouse-up, so later moves no longer
            // change Angle.
            isRotating = false;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            var mousePt = e.GetPosition(this);
            mouseDownVector = mousePt - rotateCenter;
            mouseDownAngle = Angle;
            e.MouseDevice.Capture(this);
            isRotating = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if(!isRotating) return;

            var mousePt = e.GetPosition(this);
            var newVector = mousePt - rotateCenter;

            // 現在の角度を算出
            var currentAngle = (int)(Vector.AngleBetween(mouseDownVector, newVector) + mouseDownAngle);

            // AngleBetween is signed, so the sum can range from about -180 to 539. For example,
            // start 10 and sweep -30 gives -20, which becomes 340, while start 350 and sweep +20
            // gives 370, which becomes 10.
            for(; currentAngle < 0; currentAngle += 360) { }
            currentAngle %= 360;

            // Rounds to the nearest Step using integer halves. With Step 15, 37 has mod 7 and half
            // 7, so it gives 30, while 38 gives 45. An angle of 353 rounds up to 360, which the
            // coercion callback turns into 0.
            var mod = currentAngle % Step;
            var half = Step / 2;
            if (mod <= half)
            {
                currentAngle = currentAngle / Step * Step;
            }
            else
            {
                currentAngle = (currentAngle / Step + 1) * Step;
            }

            Angle = currentAngle;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (isRotating)
            {
                e.MouseDevice.Capture(null);
                isRotating = false;
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Until the first size change the pivot is the default (0,0).
            rotateCenter = new Point(this.ActualWidth / 2.0, this.ActualHeight / 2.0);
        }

        private static void AngleChange(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Only raises the event when there are subscribers, widening the int old and new
            // values to double.
            if (!(obj is Rotate rotateControl) || rotateControl.ValueChanged == null)
            {
                return;
            }

            rotateControl.ValueChanged(rotateControl, new RoutedPropertyChangedEventArgs<double>((int)e.OldValue, (int)e.NewValue));
        }

        private static object CoerceValueCallback(DependencyObject obj, object baseValue)
        {
            // C# % keeps the sign of the dividend, so -30 % 360 is -30 and becomes 330, while 720
            // becomes 0.
            var correctedValue = (int)baseValue % 360;
            if (correctedValue < 0)
            {
                correctedValue += 360;
            }
            return correctedValue;
        }
    }
}
