/*
 * A control with no behaviour of its own; its look comes entirely from the default style keyed to
 * DragGrip.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.ThemesShared.Controls
{
	public class DragGrip : Control
	{
		static DragGrip()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DragGrip), new FrameworkPropertyMetadata(typeof(DragGrip)));
		}
	}
}
