/*
 * Holds a rotation angle, a rotation centre and a top-left offset, read either from a WPF
 * transform group or from integer bounds. Instances are compared by those three values.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace BRASANO.MiviTia.Helpers
{
	public struct TransformInformation : IEquatable<TransformInformation>
	{
		public TransformInformation(System.Windows.Media.Transform transform)
			: this()
		{
			LeftTop = new Point(0, 0);
			Angle = 0;
			CenterPoint = new Point(0, 0);

			// A null transform, a non-group transform or a group without exactly three children
			// leaves all values at zero.
			if (transform == null)
				return;

			var trasnformGroup = transform as TransformGroup;

			if (trasnformGroup == null)
				return;

			if (trasnformGroup.Children.Count != 3)
				return;

			var rotateTransform = trasnformGroup.Children.OfType<RotateTransform>().FirstOrDefault();

			if (rotateTransform != null)
			{
				CenterPoint = new Point(rotateTransform.CenterX, rotateTransform.CenterY);
				// The angle is truncated toward zero, so 45.9 becomes 45.
				Angle = (int) rotateTransform.Angle;
			}

			var translateTransfrom = trasnformGroup.Children.OfType<TranslateTransform>().FirstOrDefault();

			if (translateTransfrom != null)
			{
				LeftTop = new Point(translateTransfrom.X, translateTransfrom.Y);
			}
		}

		public TransformInformation(int left, int top, int width, int height, int angle)
			: this()
		{
			LeftTop = new Point(left, top);
			// Integer division drops odd halves: width 5 and height 7 give the centre (2, 3).
			CenterPoint = new Point(width/2, height/2);
			Angle = angle;
		}

		public int Angle { get; private set; }

		public Point CenterPoint { get; private set; }

		public Point LeftTop { get; private set; }

		public bool Equals(TransformInformation other)
			=> Point.Equals(LeftTop, other.LeftTop) && Point.Equals(CenterPoint, other.CenterPoint) && Angle == other.Angle;
	}
}
