/*
 * Keeps a thumb's offset, colour and colour index inside the first entry of its BrushElement
 * colour list, and mirrors the element's brush to Foreground. Setting Offset builds a new
 * BrushElement that keeps the brush, colour and index.
 */
using System.Linq;
using System.Windows.Media;

namespace Bellero.CommonControls.ColorControls.Gradient
{
	public partial class GradientBarThumb
	{
		private BrushElement brushElement;


		private Color colorValue = Colors.White;

		public GradientBarThumb()
		{
			brushElement = new BrushElement(new SolidColorBrush(Colors.White));
			InitializeComponent();
		}

		public BrushElement BrushElement
		{
			get => brushElement;
			set
			{
				brushElement = value;
				Foreground = brushElement.Brush;
			}
		}

		public double Offset
		{
			get
			{
				var elem = brushElement.ColorList.FirstOrDefault();
				// An empty colour list reads as offset 0.
				return elem == null ? 0.0 : elem.Offset;
			}
			set
			{
				var elem = brushElement.ColorList.FirstOrDefault();

				if (elem == null)
					brushElement = new BrushElement(brushElement.Brush, CommonControls.BrushElement.CreateColorElementList(Colors.White, value));
				else
					brushElement = new BrushElement(brushElement.Brush, CommonControls.BrushElement.CreateColorElementList(elem.Color, elem.ColorIndex, value));
			}
		}
	}
}
