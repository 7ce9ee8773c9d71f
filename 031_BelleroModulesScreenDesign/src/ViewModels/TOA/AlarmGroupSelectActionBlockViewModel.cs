/*
 * Types the generic property-object select action block for alarm-group change arguments and alarm
 * binding-removal events.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class AlarmGroupSelectActionBlockViewModel : PropertyObjectSelectActionBlockViewModel<
		AlarmGroupChangedArgs, AlarmRemoveBindingEvent>
	{
		public AlarmGroupSelectActionBlockViewModel(AbstractToken token)
			: base(token)
		{
		}
	}
}
