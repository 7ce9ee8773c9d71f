/*
 * Estimates how much database space a target's alarm configuration needs. The estimate adds a
 * fixed 20000 config base, a cost for each alarm group, a cost for each alarm in those groups, and
 * a log area sized from AllAlarmConfig.MaxRecord. CalculateDBSize walks each group and its alarms
 * and hands them to the two private helpers. It returns 0 when there are no groups or no
 * AllAlarmConfig. The total is assigned only once every loop has finished, so an exception
 * anywhere in the walk also yields 0.
 */
using System;
using Bellero.DomainLayer.Interface.Services;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;

namespace Bellero.DomainLayer.Services.DbCalculators
{
    internal class AlarmDbSizeCalculator : Bellero.DomainLayer.Interface.IDbSizeCalculator
    {
        public double CalculateDBSize(ITargetService targetService)
        {
            double size = 0;

            try
            {
                double configSize = 20000;
                double ackGroupSize = 0;
                double alarmSize = 0;
                var alarms = targetService?.AlarmService?.AlarmGroups?.ToList();

                if (alarms != null && alarms.Any())
                {
                    if (targetService?.AlarmService?.AllAlarmConfig != null)
                    {
                        // Each log record is charged 22 units; a MaxRecord of 1000 gives 22000.
                        int alarmLogSize = targetService.AlarmService.AllAlarmConfig.MaxRecord * 22;

                        foreach (var group in alarms)
                        {
                            ackGroupSize += CalculateAlarmGroupSize(group);

                            foreach (var alarm in group.Alarms)
                            {
                                alarmSize += CalculateAlarmSize(alarm);
                            }
                        }

                        // Worked example: one group costing 300, two alarms of 50 each and
                        // MaxRecord 100 give 20000 + 300 + 100 + 2200 = 22600.
                        size = configSize + ackGroupSize + alarmSize + alarmLogSize;
                    }
                }

                return size;
            }
            catch
            {
                return size;
            }
        }

        private double CalculateAlarmGroupSize(Bellero.DomainLayer.Interface.Models.Alarm.IAlarmGroup group)
        {
            double size = 0;

            try
            {
                if (group?.Properties != null)
                {
                    // GroupName is not null-checked; a null name throws, is caught below, and the
                    // whole group then counts as 0.
                    var nameLength = group.GroupName.Length;
                    // A null label value counts as length 0; if any of these lookups throws, the
                    // group contributes 0.
                    var activeLength = Convert.ToString(group.Properties["ActiveLabel"], System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0;
                    var ackLength = Convert.ToString(group.Properties["ACKLabel"], System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0;
                    var rtnLength = Convert.ToString(group.Properties["RTNLabel"], System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0;
                    var lololength = Convert.ToString(group.Properties["LoLoLabel"], System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0;
                    var lolength = Convert.ToString(group.Properties["LoLabel"], System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0;
                    var hilength = Convert.ToString(group.Properties["HiLabel"], System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0;
                    var hihilength = Convert.ToString(group.Properties["HiHiLabel"], System.Globalization.CultureInfo.CurrentCulture)?.Length ?? 0;
                    // The eight text lengths are weighted by 1.2 and a fixed 215 is added; lengths
                    // summing to 50 give 50 * 1.2 + 215 = 275.
                    size = ((nameLength + activeLength + ackLength + rtnLength + lololength + lolength + hihilength + hilength) * 1.2 + 215);
                }

                return size;
            }
            catch
            {
                return size;
            }
        }

        private double CalculateAlarmSize(Bellero.DomainLayer.Interface.Models.Alarm.IAlarm alarm)
        {
            // Alarms whose type string is exactly "Bool" get a base of 39; every other type gets
            // 42.
            int config = alarm.AlarmTypeString == "Bool" ? 39 : 42;
            // Every ".Value" occurrence is removed before measuring, so "Tank1.Value" counts as 5
            // characters.
            var variableNameWithoutValueLength = alarm.VariableName?.Replace(".Value", string.Empty).Length ?? 0;
            var alarmMessageLength = alarm.Message?.Message?.Length ?? 0;

            // Example: a name of length 5, a message of length 20 and a non-Bool type give 25 *
            // 1.2 + 42 = 72.
            return (variableNameWithoutValueLength + alarmMessageLength) * 1.2 + config;
        }
    }
}
