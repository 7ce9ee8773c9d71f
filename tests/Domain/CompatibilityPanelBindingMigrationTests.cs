/*
 * Runs panel project migrators against JSON files written into a new temporary cache folder, then
 * reads the rewritten files back as nested dictionaries and lists through JsonHelper. Each test
 * writes only the files its migrator reads and builds that migrator with the cache path. It calls
 * Migrate once, then walks the saved JSON key by key down to the value it checks. The cache path,
 * its Screens folder and the binding file path are shared by the tests, and Dispose removes them
 * after every test.
 */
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
        /// <summary>
        /// A new GUID in the folder name gives every test its own cache, since xUnit creates a new
        /// instance of the class for each test.
        /// </summary>
        private readonly string cache = Path.Combine(Path.GetTempPath(), "domA-panel-" + Guid.NewGuid().ToString("N"));

        // The migrator joins the cache path and its folder with backslashes, as on the panel's own system.
        private string Screens => cache + "\\\\Screens";

        private string BindingFile => Screens + "\\panel1.binding.dat";

        /// <summary>
        /// Deletes the screen binding file, then the Screens folder and the cache folder with their
        /// contents; the Exists checks let a test that creates only the cache still clean up.
        /// </summary>
        public void Dispose()
        {
            File.Delete(BindingFile);
            foreach (var folder in new[] { Screens, cache })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void AnAlarmTokenOfAnOlderPanelScriptBecomesAnAlarmRecordBindingThatTheAlarmBindingReads()
        {
            Directory.CreateDirectory(Screens);
            // The token sits in the operation tree under ListOperations, Children, Actions,
            // Children and Block; its ValidationID, SelectedObjectName and Property are what the
            // migrator must carry into the binding.
            File.WriteAllText(Path.Combine(Screens, "Panel1.dat"),
                "{\"Type\":\"Screen\",\"Name\":\"Main\",\"ListOperations\":[{\"Children\":[{\"Actions\":{\"Children\":[" +
                "{\"Block\":{\"ValidationID\":\"AlarmVariable_1_2\",\"SelectedObjectName\":\"HighTemp\",\"Property\":\"Count\",\"TokenId\":7}}]}}]}]}");

            new Compatibility_HMIIMG_121(cache).Migrate();

            // The walk goes to Screen.Bindings[0] for the binding, then its Properties[0].Value
            // for the bound value, then that value's Source; a cast throws InvalidCastException if
            // the migrator wrote a different shape.
            var saved = (IDictionary<string, object>)JsonHelper.Deserialize(File.ReadAllText(BindingFile));
            var binding = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)saved["Screen"])["Bindings"])[0];
            var value = (IDictionary<string, object>)((IDictionary<string, object>)((IList<object>)binding["Properties"])[0])["Value"];
            var source = (IDictionary<string, object>)value["Source"];
            // The ValidationID becomes the binding name and SelectedObjectName becomes the source
            // name, here AlarmVariable_1_2 and HighTemp.
            Assert.Equal("AlarmVariable_1_2", binding["Name"]);
            Assert.Equal("HighTemp", source["Name"]);
            // The binding loader (AlarmBindingImp) parses the kind that the value holds.
            Assert.True(Enum.TryParse(value["AlarmBindObjectType"].ToString(), out AlarmBindObjectType kind));
            Assert.Equal(AlarmBindObjectType.AlarmRecord, kind);
        }

        [Fact]
        public void AnOperationLogTokenBecomesABindingWithoutConverter()
        {
            Directory.CreateDirectory(Screens);
            File.WriteAllText(Path.Combine(Screens, "Panel1.dat"),
                "{\"Type\":\"Screen\",\"Name\":\"Main\",\"ListOperations\":[{\"Children\":[{\"Actions\":{\"Children\":[" +
                "{\"Block\":{\"ValidationID\":\"OperationLogVariable_1_2\",\"SelectedObjectName\":\"Log1\",\"Property\":\"Count\",\"TokenId\":7}}]}}]}]}");

            new Compatibility_HMIIMG_121(cache).Migrate();

            var saved = (IDictionary<string, object>)JsonHelper.Deserialize(File.ReadAllText(BindingFile));
            var binding = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)saved["Screen"])["Bindings"])[0];
            var value = (IDictionary<string, object>)((IDictionary<string, object>)((IList<object>)binding["Properties"])[0])["Value"];
            // The fallback is checked as the text "0.0", not a number. The IDictionary indexer
            // throws for a missing key, so the next line expects a Converter entry that is present
            // and null.
            Assert.Equal("0.0", value["FallbackValue"]);
            Assert.Null(value["Converter"]);
        }

        [Fact]
        public void ABindingHeldByTheSourceOfAVariableIsClearedSoItIsBoundAgain()
        {
            Directory.CreateDirectory(cache);
            var variableFile = Path.Combine(cache, "Variable.binding.dat");
            // One variable whose Source property holds a Binding object of BindingType Target;
            // after the migration that Value must be the empty string.
            File.WriteAllText(variableFile,
                "[{\"Id\":1,\"Properties\":[{\"Name\":\"Source\",\"Value\":{\"Value\":" +
                "{\"Type\":\"Binding\",\"BindingType\":\"Target\",\"Source\":{\"Name\":\"PLC1\"}}}}]}]");

            new Compatibility_HMIIMG_2348(cache).Migrate();

            var saved = (IList<object>)JsonHelper.Deserialize(File.ReadAllText(variableFile));
            var source = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)saved[0])["Properties"])[0];
            Assert.Equal(string.Empty, source["Value"]);
        }

        [Fact]
        public void TheFontOfAScreenWithoutBindingFileIsConvertedToAFontResource()
        {
            Directory.CreateDirectory(Screens);
            var screenFile = Path.Combine(Screens, "panel1.dat");
            // No panel1.binding.dat is written, so the migrator has only the screen file; its Font
            // property holds a list with a Type entry whose value is 3.
            File.WriteAllText(screenFile,
                "{\"GraphicalObjects\":{\"Children\":[{\"Type\":\"TextBox\",\"Name\":\"Text1\",\"Properties\":[" +
                "{\"Name\":\"Font\",\"Value\":[{\"Name\":\"Type\",\"Value\":3}]}]}]}}");

            new Compatibility_HMIIMG_1642(cache).Migrate();

            var saved = (IDictionary<string, object>)JsonHelper.Deserialize(File.ReadAllText(screenFile));
            var child = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)saved["GraphicalObjects"])["Children"])[0];
            var font = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)((IList<object>)child["Properties"])[0])["Value"])[0];
            // The as cast with ?. makes a Value still left as the number 3 fail the assertion with
            // null instead of throwing.
            Assert.Equal("FontType", (font["Value"] as IDictionary<string, object>)?["ResourceType"]);
        }

        [Fact]
        public void TheClickTriggerConverterIsClearedInAPanelAfterAGapInTheNumbering()
        {
            // No panel1 file is written and panel3 has no bindings, so the migrator must go on
            // past the gap and still reach panel2.
            var panels = Path.Combine(cache, "Screens");
            Directory.CreateDirectory(panels);
            File.WriteAllText(Path.Combine(panels, "panel3.binding.dat"), "{\"Screen\":{\"Bindings\":[]}}");
            File.WriteAllText(Path.Combine(panels, "panel2.binding.dat"),
                "{\"Screen\":{\"Bindings\":[{\"Name\":\"Button1\",\"Properties\":[" +
                "{\"Name\":\"ClickTrigger\",\"Value\":[{\"Value\":{\"Converter\":{\"Expression\":4}}}]}]}]}}");

            new Compatibility_HMI_47613(cache).Migrate();

            var saved = (IDictionary<string, object>)JsonHelper.Deserialize(File.ReadAllText(Path.Combine(panels, "panel2.binding.dat")));
            var binding = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)saved["Screen"])["Bindings"])[0];
            var trigger = (IDictionary<string, object>)((IList<object>)((IDictionary<string, object>)((IList<object>)binding["Properties"])[0])["Value"])[0];
            Assert.Null(((IDictionary<string, object>)trigger["Value"])["Converter"]);
        }
    }
}
