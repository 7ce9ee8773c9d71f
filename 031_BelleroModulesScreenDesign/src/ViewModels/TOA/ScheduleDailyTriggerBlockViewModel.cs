/*
 * Lets the view edit a daily schedule trigger. Hour and Minutes pass straight to and from the
 * token with no range check here, so any limits rest on the token or the view.
 */
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ScheduleDailyTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ScheduleDailyTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public int Hour
		{
			get { return Model.Hour; }
			set { Model.Hour = value; }
		}

		public int Minutes
		{
			get { return Model.Minutes; }
			set { Model.Minutes = value; }
		}

		private ScheduleDailyTriggerToken Model
		{
			get { return GetModel<ScheduleDailyTriggerToken>(); }
		}
	}
}
