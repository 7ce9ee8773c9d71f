/*
 * Lets the view edit the minute of an hourly schedule trigger. Minutes is forwarded to the token
 * unchecked, so any range limit must come from the token or the view.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ScheduleHourlyTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ScheduleHourlyTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public int Minutes
		{
			get { return Model.Minutes; }
			set { Model.Minutes = value; }
		}

		private ScheduleHourlyTriggerToken Model
		{
			get { return GetModel<ScheduleHourlyTriggerToken>(); }
		}
	}
}
