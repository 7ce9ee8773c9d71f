/*
 * Builds a feedback row for an alarm error, showing the item's property name and, as the path, the
 * name of the alarm group whose ID the item carries. If no group name can be found, the path is
 * left unset.
 */
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;
using System;
using System.Text;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class AlarmFeedbackMessage : FeedbackMessage
    {
        public AlarmFeedbackMessage(ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory) : base(item, source, service, localizationFactory)
        {
            var alarmFeedbackItem = FeedbackItem as AlarmFeedbackItem;
            Property = alarmFeedbackItem.PropertyName;

            var pathBuilder = new StringBuilder();

            // A missing alarm service or an unknown group ID gives null, which appends as an empty
            // string.
            var alarmGroup = TargetService.AlarmService?.FindGroupById(alarmFeedbackItem.AlarmGroupID);
            pathBuilder.Append(alarmGroup?.Name ?? string.Empty);

            // With no group name found, the constructor stops here and Path stays null.
            if (string.Equals(pathBuilder.ToString(), string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            Path = pathBuilder.ToString();
        }
    }
}
