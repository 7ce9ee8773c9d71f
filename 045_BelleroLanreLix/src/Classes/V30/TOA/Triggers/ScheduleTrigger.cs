/*
 * Converts a schedule trigger node into one of five schedule trigger tokens, chosen by its
 * Frequency. Migrate builds one creation information and passes it, with the node, to the migrate
 * method for that frequency. Each of these creates its token through TokenFactory, copies the
 * name, and copies the time only when GetHoursAndMinutes can parse it. The weekly, monthly and
 * yearly variants also turn pipe-separated weekday, day and month lists into comma-separated
 * display text through GetSelectedDays, GetSelectedDates and GetSelectedMonths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Triggers
{
    internal class ScheduleTrigger:IMigrateTrigger
    {
        /// <summary>
        /// Source of the target service for the schedule token built here.
        /// </summary>
        private readonly IDomainLayer _domainLayer;
        public ScheduleTrigger(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }
        /// <summary>
        /// One creation information object is shared by whichever migrate method the frequency
        /// selects.
        /// </summary>
        public TokenNode Migrate(XPathNavigator triggerNavigator,IScreenModel currentScreen)
        {
            var creationInformation = new TokenCreateInformation
            {
                CurrentScreen = currentScreen,
                ExternalAccessor = _domainLayer.ProjectService.TargetService
            };
            var triggerType = triggerNavigator.GetStringValueFromProperty("Frequency");
            // Only exact "Hourly", "Daily", "Weekly" and "Monthly" get their own token; any other
            // value, including an empty one or "Yearly", becomes a yearly trigger.
            switch (triggerType)
            {
                case ("Hourly"):
                    {
                        return MigrateHourlyTrigger(triggerNavigator,creationInformation);
                    }
                case ("Daily"):
                    {
                        return MigrateDailyTrigger(triggerNavigator, creationInformation);
                    }
                case ("Weekly"):
                    {
                        return MigrateWeeklyTrigger(triggerNavigator, creationInformation);
                    }
                case ("Monthly"):
                    {
                        return MigrateMonthlyTrigger(triggerNavigator,creationInformation);
                    }
                default:
                    {
                        return MigrateYearlyTrigger(triggerNavigator, creationInformation);
                    }
            }
        }

        /// <summary>
        /// This method is used to get the hours and minutes from the string value in the source navigator. 
        /// The time can be in the form of (hh:mm:ss) or (mm:ss)
        /// </summary>
        /// <param name="triggerNavigator"></param>
        /// <param name="hour"></param>
        /// <param name="minutes"></param>
        /// <returns>True if the time could be parsed</returns>
        private bool GetHoursAndMinutes(XPathNavigator triggerNavigator, out int hour, out int minutes)
        {
            // Both outputs start at zero, so a failed parse still leaves defined values, though
            // callers ignore them when false is returned.
            hour = 0;
            minutes = 0;
            var time = triggerNavigator.GetStringValueFromProperty("Time").Split(':');
            // Two parts are read as minutes and seconds, so "45:10" gives minutes 45 and hour 0. A
            // non-numeric first part fails here and, having fewer than three parts, ends at return
            // false.
            if (time.Length == 2 && int.TryParse((time[0]), out minutes))
            {
                return true;
            }
            else if (time.Length >=3)
            {
                // Three or more parts are read as hours, minutes and seconds, so "14:30:00" gives
                // hour 14 and minutes 30. Parts after the second are never read. A failure in
                // either field returns false even if the other one parsed.
                var status = int.TryParse(time[0], out hour);
                if (!(int.TryParse(time[1], out minutes)))
                {
                    status = false;
                }
                return status; 
            }
            // A single part, such as an empty Time or "1430", is not accepted.
            return false;
        }

        /// <summary>
        /// This method will add the neccessary suffix(like 1st,2nd,3rd etc)  to the dates. Separated the dates as comma separated values.
        /// </summary>
        /// <param name="selectedDates">string like "1|2|3|5"</param>
        /// <returns>Returns a string like "1st,2nd,3rd,5th"</returns>
        private string GetSelectedDates(string selectedDates)
        {
            // RemoveEmptyEntries drops blanks, so "" or "||" returns an empty string, and "1||2"
            // is handled like "1|2".
            var dates = selectedDates.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (dates.Length == 0)
            {
                return string.Empty;
            }
            var avaliableDates = new List<string>();

            // Day numbers are kept in input order and keep their duplicates. Any value not listed
            // gets "th", so "11" becomes "11th".
            avaliableDates.AddRange(dates.Select(x =>
            {
                // Whole strings are compared, so "11", "12" and "13" are not caught here and get
                // "th", while "21" gets "st".
                if (new[] { "1", "21", "31" }.Contains(x))
                {
                    return x + "st";
                }

                if (new[] { "2", "22" }.Contains(x))
                {
                    return x + "nd";
                }

                if (new[] { "3", "23" }.Contains(x))
                {
                    return x + "rd";
                }

                // None of the suffix sets contain "-1", so it reaches this check and becomes "End
                // of Month"; for "1|-1|15" the result is "1st,End of Month,15th".
                if (Equals(x,"-1"))
                {
                    return "End of Month";
                }
                return x + "th";
            }));

            // No spaces are added between items, and nothing limits values to 1 through 31, so
            // "40" becomes "40th".
            return string.Join(",", avaliableDates);
        }

        /// <summary>
        /// This method will provide the selected days as a string for the Weekly schedule trigger scenario.
        /// </summary>
        /// <param name="selectedDays">string like "Mon|Tue|Wed|Fri|Sat"</param>
        /// <returns>Monday,Tuesday,Wednesday,Friday,Saturday</returns>
        private string GetSelectedDays(string selectedDays)
        {
            // Splitting keeps empty entries, so an empty input yields one blank entry that matches
            // no case, and the result is an empty string.
            var dates = selectedDays.Split('|');
            if (dates.Length == 0)
            {
                return string.Empty;
            }
            var avaliableDates = new List<string>();
            foreach (var date in dates)
            {
                // Matching is case-sensitive on three-letter abbreviations, so "mon" or "Monday"
                // is dropped. Input order and duplicates are kept: "Fri|Mon|Fri" gives
                // "Friday,Monday,Friday".
                switch (date)
                {
                    case "Mon":
                        avaliableDates.Add("Monday");
                        break;
                    case "Tue":
                        avaliableDates.Add("Tuesday");
                        break;
                    case "Wed":
                        avaliableDates.Add("Wednesday");
                        break;
                    case "Thu":
                        avaliableDates.Add("Thursday");
                        break;
                    case "Fri":
                        avaliableDates.Add("Friday");
                        break;
                    case "Sat":
                        avaliableDates.Add("Saturday");
                        break;
                    case "Sun":
                        avaliableDates.Add("Sunday");
                        break;
                    default:
                        break;
                }
            }
            return string.Join(",", avaliableDates);
        }

        /// <summary>
        /// This method will provide the values for the months list for the Yearly Schedule Trigger scenario. Separated by commas.
        /// </summary>
        /// <param name="selectedMonths">string like "1|4|7|10" </param>
        /// <returns>January,April,July,October</returns>
        private string GetSelectedMonths(string selectedMonths)
        {
            // Months are expected as the text 1 to 12; "01", "13" or blanks match nothing and are
            // dropped, so "1|13|4" gives "January,April".
            var months = selectedMonths.Split('|');
            if (months.Length == 0)
            {
                return string.Empty;
            }
            var avaliableMonths = new List<string>();
            foreach (var month in months)
            {
                switch (month)
                {
                    case "1":
                        avaliableMonths.Add("January");
                        break;
                    case "2":
                        avaliableMonths.Add("February");
                        break;
                    case "3":
                        avaliableMonths.Add("March");
                        break;
                    case "4":
                        avaliableMonths.Add("April");
                        break;
                    case "5":
                        avaliableMonths.Add("May");
                        break;
                    case "6":
                        avaliableMonths.Add("June");
                        break;
                    case "7":
                        avaliableMonths.Add("July");
                        break;
                    case "8":
                        avaliableMonths.Add("August");
                        break;
                    case "9":
                        avaliableMonths.Add("September");
                        break;
                    case "10":
                        avaliableMonths.Add("October");
                        break;
                    case "11":
                        avaliableMonths.Add("November");
                        break;
                    case "12":
                        avaliableMonths.Add("December");
                        break;
                    default:
                        break;
                }
            }
            return string.Join(",", avaliableMonths);
        }

        /// <summary>
        /// This method will create a trigger token for daily trigger.
        /// </summary>
        /// <param name="triggerNavigator"></param>
        /// <param name="tokenInformation"></param>
        /// <returns></returns>
        private TokenNode MigrateDailyTrigger(XPathNavigator triggerNavigator,
            TokenCreateInformation tokenInformation)
        {
            // The cast to ScheduleDailyTriggerToken relies on the factory returning that token
            // type for ScheduleDailyTrigger.
            var triggerToken = TokenFactory.Create(TokenTypes.ScheduleDailyTrigger, tokenInformation);
            var triggerdata = triggerToken.Token as ScheduleDailyTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            // Hour and Minutes are set together only when parsing succeeds; on failure both keep
            // the values the created token already had.
            if (GetHoursAndMinutes(triggerNavigator, out int hour, out int minutes))
            {
                triggerdata.Hour = hour;
                triggerdata.Minutes = minutes;
            }
            return triggerToken;
        }

        /// <summary>
        /// This method will create a trigger token for hourly trigger.
        /// </summary>
        /// <param name="triggerNavigator"></param>
        /// <param name="tokenInformation"></param>
        /// <returns></returns>
        private TokenNode MigrateHourlyTrigger(XPathNavigator triggerNavigator,
            TokenCreateInformation tokenInformation)
        {
            // Creates an hourly token; only Minutes is set, and no Hour.
            var triggerToken = TokenFactory.Create(TokenTypes.ScheduleHourlyTrigger, tokenInformation);
            var triggerdata = triggerToken.Token as ScheduleHourlyTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            // Only minutes are taken: for "14:30:00" the token gets 30 and the hour is discarded,
            // and for "45:10" it gets 45.
            if (GetHoursAndMinutes(triggerNavigator, out int hour, out int minutes))
            {
                triggerdata.Minutes = minutes;
            }
            return triggerToken;
        }

        /// <summary>
        /// Creates a monthly schedule token with the name, the time when it parses, and the Day
        /// list turned into ordinal text such as "1st,15th".
        /// </summary>
        private TokenNode MigrateMonthlyTrigger(XPathNavigator triggerNavigator,
            TokenCreateInformation tokenInformation)
        {
            var triggerToken = TokenFactory.Create(TokenTypes.ScheduleMonthlyTrigger, tokenInformation);
            var triggerdata = triggerToken.Token as ScheduleMonthlyTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            if (GetHoursAndMinutes(triggerNavigator, out int hour, out int minutes))
            {
                triggerdata.Hour = hour;
                triggerdata.Minutes = minutes;
            }
            // Day holds pipe-separated day numbers, with -1 standing for the end of the month.
            triggerdata.SelectedDates = GetSelectedDates(triggerNavigator.GetStringValueFromProperty("Day"));
            return triggerToken;
        }

        /// <summary>
        /// Creates a weekly schedule token; the WeekDay list of three-letter abbreviations becomes
        /// full day names in SelectedWeeks.
        /// </summary>
        private TokenNode MigrateWeeklyTrigger(XPathNavigator triggerNavigator,
            TokenCreateInformation tokenInformation)
        {
            var triggerToken = TokenFactory.Create(TokenTypes.ScheduleWeeklyTrigger, tokenInformation);
            var triggerdata = triggerToken.Token as ScheduleWeeklyTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            if (GetHoursAndMinutes(triggerNavigator, out int hour, out int minutes))
            {
                triggerdata.Hour = hour;
                triggerdata.Minutes = minutes;
            }
            triggerdata.SelectedWeeks = GetSelectedDays(triggerNavigator.GetStringValueFromProperty("WeekDay"));
            return triggerToken;
        }
      
        /// <summary>
        /// Creates a yearly schedule token from the time, the Month list and the Day list; this is
        /// also the fallback for any unrecognised Frequency.
        /// </summary>
        private TokenNode MigrateYearlyTrigger(XPathNavigator triggerNavigator,
            TokenCreateInformation tokenInformation)
        {

            var triggerToken = TokenFactory.Create(TokenTypes.ScheduleYearlyTrigger, tokenInformation);
            var triggerdata = triggerToken.Token as ScheduleYearlyTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            if (GetHoursAndMinutes(triggerNavigator, out int hour, out int minutes))
            {
                triggerdata.Hour = hour;
                triggerdata.Minutes = minutes;
            }
            triggerdata.SelectedMonths = GetSelectedMonths(triggerNavigator.GetStringValueFromProperty("Month"));
            // Months and dates are converted independently, so Month "1|7" with Day "-1" gives
            // "January,July" and "End of Month", with no pairing between them.
            triggerdata.SelectedDates = GetSelectedDates(triggerNavigator.GetStringValueFromProperty("Day"));
            return triggerToken;
        }
    }
}
