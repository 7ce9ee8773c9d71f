using Bellero.Infrastructure.Behaviors;
using Bellero.Infrastructure.Events;
using Bellero.Modules.CrossReference.ViewModels;
using Bellero.Infrastructure.Helpers;

namespace Bellero.Modules.CrossReference.Behaviors
{
	/// <summary>
	/// Cross reference module grid behavior
	/// </summary>
	public class CrossReferenceGridBehavior : BaseFeedbackZoneGridBehavior
	{
		/// <summary>
		/// Jumps to target
		/// </summary>
		/// <param name="selectedItem">selectedItem is a cross reference line</param>
		public override void JumpToTarget(object selectedItem)
		{
			var crossReferenceItem = selectedItem as CrossReferenceItemViewModel;
			// Rows of any other type are ignored, so nothing is published and no jump happens.
			if (crossReferenceItem != null)
			{
				// Reset the selection indication in the Universal View before jumping to editor view to avoid confusion.
				eventAggregator.GetEvent<DeselectUniversalViewItemEvent>().Publish(null);

				// Runs after the deselect event so the old Universal View selection is cleared
				// before the editor opens.
				ValidationUIHelper.JumpToError(crossReferenceItem.TargetInfo);
			}
		}
	}
}
