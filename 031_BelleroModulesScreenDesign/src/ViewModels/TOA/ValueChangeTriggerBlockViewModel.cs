/*
 * Backs a value-change trigger with an optional hold delay. IsHoldDelay and HoldDelayValue pass
 * straight through to the token, and neither setter checks the other or the range of the delay.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ValueChangeTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ValueChangeTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public int HoldDelayValue
		{
			get { return Model.HoldDelayValue; }
			set { Model.HoldDelayValue = value; }
		}

		public bool IsHoldDelay
		{
			get { return Model.IsHoldDelay; }
			set { Model.IsHoldDelay = value; }
		}

		private ValueChangeTriggerToken Model
		{
			get { return GetModel<ValueChangeTriggerToken>(); }
		}
	}
}
