namespace Bellero.Tests.Alarms
{
    using System.Collections.Generic;
    using Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;
    using global::Domain.Core.AlarmManagement;
    using Xunit;

    /// <summary>
    /// A level alarm's row in the alarm editor passes a typed level on to be stored when its variable holds numbers, and
    /// keeps the level read-only when the variable holds text.
    /// </summary>
    public class LevelAlarmValueTests
    {
        [Theory]
        [InlineData("INT", true)]
        [InlineData("LREAL", true)]
        [InlineData("STRING", false)]
        public void TheLevelIsEditableOnlyForAVariableOfNumbers(string variableType, bool editable)
        {
            var row = new LevelAlarmItem(new LevelAlarm { Name = "High", VariableType = variableType });
            var requested = new List<string>();
            row.ValueChangeRequested += (_, e) => requested.Add($"{e.PropertyFullName}={e.Value}");

            row.Value = "80";

            Assert.Equal(editable ? new[] { "Value=80" } : new string[0], requested);
        }
    }
}
