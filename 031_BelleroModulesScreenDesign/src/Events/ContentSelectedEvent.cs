/*
 * A Prism event carrying ContentSelectedArgs, a settable set of executor name, selection flag,
 * model type and name.
 */
using Bellero.SharedInterfaces.Defines;

namespace Bellero.Modules.ScreenDesign.Events
{
	public class ContentSelected :
		Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<ContentSelectedArgs>
	{
	}

	public class ContentSelectedArgs
	{
		public string ExecutorName { get; set; }

		public bool IsSelected { get; set; }

		public ModelType ModelType { get; set; }

		public string Name { get; set; }
	}
}
