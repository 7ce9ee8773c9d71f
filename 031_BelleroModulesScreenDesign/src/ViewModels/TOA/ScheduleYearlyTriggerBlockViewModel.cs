/*
 * Backs a yearly schedule trigger. Months and Dates supply pick lists, while Hour, Minutes,
 * SelectedDates and SelectedMonths forward to the token.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ScheduleYearlyTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ScheduleYearlyTriggerBlockViewModel(AbstractToken token) : base(token)
		{
		}

		public IEnumerable Dates
		{
			get { return OperationItemsLists.Dates; }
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

		public IEnumerable Months
		{
			get
            {
                // Falls back to the invariant culture when no current format info exists, so
                // months is never null on the next line.
                var months = DateTimeFormatInfo.CurrentInfo?.MonthNames ?? DateTimeFormatInfo.InvariantInfo.MonthNames;
				// MonthNames always has 13 entries, the last reserved for calendars with a
				// thirteenth month. Take drops that entry and leaves 12 names.
				return months.Take(months.Length - 1);
			}
		}

		public string SelectedDates
		{
			get { return Model.SelectedDates; }
			set { Model.SelectedDates = value; }
		}

		public string SelectedMonths
		{
			get { return Model.SelectedMonths; }
			set { Model.SelectedMonths = value; }
		}

		private ScheduleYearlyTriggerToken Model
		{
			get { return GetModel<ScheduleYearlyTriggerToken>(); }
		}
	}
}
