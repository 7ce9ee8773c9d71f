/*
 * Collects rotations, scales and translations into one WPF transform group in call order, with
 * each call returning the same object for chaining. reset swaps in a new empty group, so an object
 * obtained earlier from GetImplementation keeps its old children.
 */
using BRASANO.GalbeNor.Interfaces.Models;
using System.Windows.Media;

namespace BRASANO.GalbeNor.Models
{
	public class QTransform : ITransform
	{
		private TransformGroup transformGroup;

		public QTransform()
		{
			this.reset();
		}

		public object GetImplementation()
		{
			return this.transformGroup;
		}

		public void reset()
		{
			this.transformGroup = new TransformGroup();
		}

		public ITransform rotate(int angle)
		{
			RotateTransform rt = new RotateTransform(angle);
			transformGroup.Children.Add(rt);
			return this;
		}

		public ITransform scale(double width, double height)
		{
			ScaleTransform st = new ScaleTransform(width, height);
			transformGroup.Children.Add(st);
			return this;
		}

		public ITransform translate(int deltaX, int deltaY)
		{
			TranslateTransform tt = new TranslateTransform(deltaX, deltaY);
			transformGroup.Children.Add(tt);
			return this;
		}
	}
}
