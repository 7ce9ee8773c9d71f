/*
 * A Prism publish/subscribe event whose payload is an untyped object.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.Events
{
	public class BlockFeedbackSelected : PubSubEvent<object>
	{
	}
}
