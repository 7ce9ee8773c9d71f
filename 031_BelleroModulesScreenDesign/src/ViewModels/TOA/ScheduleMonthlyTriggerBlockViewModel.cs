/*
 * Backs a monthly schedule trigger in the view. Dates supplies the shared day list from
 * OperationItemsLists for selection, while Hour, Minutes and SelectedDates forward to the token.
 */
using System.Collections;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;


namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class ScheduleMonthlyTriggerBlockViewModel : AbstractTriggerBlockViewModel
	{
		public ScheduleMonthlyTriggerBlockViewModel(AbstractToken token) : base(token)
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

		/// <summary>
		/// The selected days are kept on the token as one string, not as a collection, so the token
		/// and the view decide its format.
		/// </summary>
		public string SelectedDates
		{
			get { return Model.SelectedDates; }
			set { Model.SelectedDates = value; }
		}

		private ScheduleMonthlyTriggerToken Model
		{
			get { return GetModel<ScheduleMonthlyTriggerToken>(); }
		}
	}
}
