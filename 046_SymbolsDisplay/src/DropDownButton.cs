using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SymbolsDisplay
{
	public class DropDownButton : Button
	{
		/// <summary>
		/// Drives the look of the button: Pushed while the mouse is down, Normal after release.
		/// </summary>
		ButtonState state; // this is to determine the look of the button

		public DropDownButton()
		{
			// DoubleBuffer and AllPaintingsInWmPaint
			// styles so that the flickering when the button redraws could be avoided
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		// set the state appropriately whenv the mouse is pressed or released
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			state = ButtonState.Pushed;
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			state = ButtonState.Normal;
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The combo arrow is drawn over the whole client area after the base paint, so it
			// covers the standard button face.
			base.OnPaint(e);
			// draw the drop-down button using ControlPaint class
			ControlPaint.DrawComboButton(e.Graphics, 0, 0, Width, Height, state);
		}
	}

}
