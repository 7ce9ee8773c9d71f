/*
 * A Prism event whose payload is a duplicate-wizard view model interface.
 */
using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.Events
{
	public class DuplicateAdornerEvent : PubSubEvent<IScreenObjectDuplicateWizardViewModel>
	{
	}
}
