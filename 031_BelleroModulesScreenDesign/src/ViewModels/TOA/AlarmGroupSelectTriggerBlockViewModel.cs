/*
 * Types the generic property-object select trigger block for alarm-group change arguments and
 * alarm binding-removal events.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class AlarmGroupSelectTriggerBlockViewModel : PropertyObjectSelectTriggerBlockViewModel<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>
	{
		public AlarmGroupSelectTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}
	}
}
