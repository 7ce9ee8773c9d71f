/*
 * Pairs a graphic object view model with a rectangle recorded for it.
 */
using System.Windows;
using BRASANO.MiviTia.Interfaces;

namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
	internal class GraphicObjectBounds
	{
		internal Rect Bounds { get; set; }

		internal IGraphicObjectViewModel Context { get; set; }
	}
}
