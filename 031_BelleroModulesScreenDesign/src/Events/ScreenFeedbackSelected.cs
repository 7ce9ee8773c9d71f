/*
 * A Prism publish/subscribe event with an untyped object payload.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.Events
{
	public class ScreenFeedbackSelected : PubSubEvent<object>
	{
	}
}
