using System;
using System.Collections.Generic;
using System.IO;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration;
using Bellero.Utilities;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class CompatibilityPanelBindingMigrationTests : IDisposable
    {
        private readonly string cache = Path.Combine(Path.GetTempPath(), "domA-panel-" + Guid.NewGuid().ToString("N"));

        // The migrator joins the cache path and its folder with backslashes, as on the panel's own system.
        private string Screens => cache + "\\\\Screens";

        private string BindingFile => Screens + "\\panel1.binding.dat";

        public void Dispose()
        {
            File.Delete(BindingFile);
            Directory.Delete(Screens, true);
        }

        [Fact]
        public void AnAlarmTokenOfAnOlderPanelScriptBecomesAnAlarmRecordBindingThatTheAlarmBindingReads()
        {
            Directory.CreateDirectory(Screens);
            File.WriteAllText(Path.Combine(Screens, "Panel1.dat"),
                "{\"Type\":\"Screen\",\"Name\":\"Main\",\"ListOperations\":[{\"Children\":[{\"Actions\":{\"Children\":[" +
                "{\"Block\":{\"ValidationID\":\"AlarmVariable_1_2\",\"SelectedObjectName\":\"HighTemp\",\"Property\":\"Count\",\"TokenId\":7}}]}}]}]}");

            new Compatibility_HMIIMG_121(cache).Migrate();

            var saved = (IDictionary<string, object>)JsonHelper.Deserialize(File.ReadAllText(BindingFile));
            var binding = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)saved["Screen"])["Bindings"])[0];
            var value = (IDictionary<string, object>)((IDictionary<string, object>)((IList<object>)binding["Properties"])[0])["Value"];
            var source = (IDictionary<string, object>)value["Source"];
            Assert.Equal("AlarmVariable_1_2", binding["Name"]);
            Assert.Equal("HighTemp", source["Name"]);
            // The binding loader (AlarmBindingImp) parses the kind that the value holds.
            Assert.True(Enum.TryParse(value["AlarmBindObjectType"].ToString(), out AlarmBindObjectType kind));
            Assert.Equal(AlarmBindObjectType.AlarmRecord, kind);
        }
    }
}
