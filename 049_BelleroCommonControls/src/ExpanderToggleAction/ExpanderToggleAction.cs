using System.Windows;
using System.Windows.Controls.Primitives;
using Bellero.Utilities;

namespace Bellero.CommonControls.ExpanderToggleAction
{
	/// <summary>
	/// ExpanderToggleAction class. This class has only one specific function (on toggle).
	/// </summary>
	[CoverageExclude]
	public class ExpanderToggleAction : System.Windows.Interactivity.TargetedTriggerAction<FrameworkElement>
	{
		#region Overrides of TargetedTriggerAction<FrameworkElement>

		/// <summary>
		/// Invoke the action (toggling the target toggle button)
		/// </summary>
		/// <param name="parameter"></param>
		protected override void Invoke(object parameter)
		{
			// The target is flipped only while the action is attached to a FrameworkElement.
			if (AssociatedObject is FrameworkElement)
			{
				var toggleButton = Target as ToggleButton;

				if (toggleButton != null)
				{
					// A null IsChecked stays null, since negating a null bool? gives null; only
					// true and false alternate.
					toggleButton.IsChecked = !toggleButton.IsChecked;
				}
			}
		}

		#endregion //Overrides of TargetedTriggerAction<FrameworkElement>
	}
}
