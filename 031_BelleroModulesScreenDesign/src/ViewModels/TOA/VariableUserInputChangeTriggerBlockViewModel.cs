/*
 * A trigger block for a variable user-input change. It adds no bindings of its own, so the view
 * sees only what AbstractTriggerBlockViewModel provides.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class VariableUserInputChangeTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public VariableUserInputChangeTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}
	}
}
