/*
 * Describes a solid fill whose colour is a packed integer plus a separate alpha. Every ForeBrush
 * read builds a new SolidColorBrush from the current values, while the back brush and back pattern
 * are null.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using System;
using System.Text;
using System.Windows.Media;

namespace BRASANO.GalbeNor.Models
{
	public class SolidBrushValue : IBrush
	{
		private int colorValue;
		private int transparent;

		public SolidBrushValue()
		{
			colorValue = 0;
			transparent = 255;
		}

		public Brush BackBrush
		{
			get
			{
				return null;
			}
		}

		public DashStyle BackPattern
		{
			get
			{
				return null;
			}
		}

		public int Type
		{
			get
			{
				return 1;
			}
		}

		public Brush ForeBrush
		{
			get
			{
				return this.GetBrush();
			}
		}

		public DashStyle ForePattern
		{
			get
			{
				return new DashStyle();
			}
		}

		public int Transparent
		{
			get
			{
				return transparent;
			}
			set
			{
				transparent = value;
			}
		}

		public int Value
		{
			get
			{
				return colorValue;
			}
			set
			{
				colorValue = value;
			}
		}

		private Brush GetBrush()
		{
			// Byte order follows the machine. On a little-endian machine byte 0 is the lowest, so
			// 0x00FF8000 gives red 0xFF, green 0x80 and blue 0x00, and the top byte is ignored.
			byte[] colorBytes = BitConverter.GetBytes(colorValue);
			// Transparent is truncated to a byte, so 256 becomes 0.
			var color = Color.FromArgb((byte)transparent, colorBytes[2], colorBytes[1], colorBytes[0]);
			return new SolidColorBrush(color);
		}
	}
}
