/*
 * Backs a weekly schedule trigger. Hour, Minutes and SelectedWeeks forward to the token, and Weeks
 * lists the current culture's day names for the view to pick from.
 */
using System.Collections;
using System.Globalization;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ScheduleWeeklyTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ScheduleWeeklyTriggerBlockViewModel(AbstractToken token) : base(token)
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

		public string SelectedWeeks
		{
			get { return Model.SelectedWeeks; }
			set { Model.SelectedWeeks = value; }
		}

		public IEnumerable Weeks
		{
			get
			{
                // DayNames begins with Sunday and follows the current culture, so the names change
                // with the UI language. The null-conditional yields null when no current format
                // info exists.
                return DateTimeFormatInfo.CurrentInfo?.DayNames;
			}
		}

		private ScheduleWeeklyTriggerToken Model
		{
			get { return GetModel<ScheduleWeeklyTriggerToken>(); }
		}
	}
}
