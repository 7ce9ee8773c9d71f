namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface.Models.Alarm;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This class represents Alarm FeedbackMessage Model
	/// </summary>
	public class AlarmFeedbackMessage : FeedbackMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmFeedbackMessage"/> class.
		/// </summary>
		/// <param name="service">service parameter</param>
		/// <param name="item">feedback item parameter</param>
		/// <param name="source">source parameter</param>
		/// <param name="localizationFactory">localization Factory</param>
		public AlarmFeedbackMessage(ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory)
			: base(item, source, service, localizationFactory)
		{
			// Using AlarmFeedBack to update path
			if (FeedbackItem is AlarmFeedbackItem alarmFeedback)
			{
				// Update Properties
				Property = alarmFeedback.PropertyName;

				string displayPath;
				// The "AllAlarm" type is matched by exact, case-sensitive string comparison, and
				// it never queries the group service. A null AlarmType would throw here.
				if (alarmFeedback.AlarmType.Equals("AllAlarm"))
				{
					// Path is All Alarm - No check required
					displayPath = "All Alarms";
				}
				else
				{
					// AlarmService may be null, which leaves displayPath null and keeps the base
					// Path unchanged.
					IAlarmGroup alarmGroup = TargetService.AlarmService?.FindGroupById(alarmFeedback.AlarmGroupID);

					displayPath = alarmGroup?.Name;
				}

				// Update Path
				if (!string.IsNullOrEmpty(displayPath))
				{
					// Path is only assigned when a name was found, so a missing group leaves Path
					// null rather than empty.
					Path = displayPath;
				}
			}
		}

		#endregion
	}
}
