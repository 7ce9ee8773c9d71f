namespace Bellero.Tests.Alarms
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Models.Alarm;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.SharedInterfaces.Interfaces;
    using Xunit;

    /// <summary>
    /// An alarm whose trigger variable is not set is reported by the alarm's own validation table, at a level that
    /// keeps the project from being built.
    /// </summary>
    public class AlarmWithoutVariableTests
    {
        [Fact]
        public void AnAlarmWithoutATriggerVariableIsABuildError()
        {
            var variableName = new Property("VariableName") { Type = "String" };
            var alarm = new BoolAlarm(new IProperty[] { variableName }, null, null, null) { Id = 1, AlarmGroupId = 1 };

            var errors = alarm.GetValidationFunction()["VariableName"](
                alarm.VariableName,
                new Dictionary<string, object> { { "Alarm", alarm }, { "Properties", alarm.Properties } }).ToList();

            Assert.Equal(ErrorLevels.BuildError, errors.Single(e => e.ErrorMessageKey == "ERROR_ALARM_EMPTY_VARIABLE").Level);
        }
    }
}
