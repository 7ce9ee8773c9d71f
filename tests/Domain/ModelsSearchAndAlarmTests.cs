/*
 * Checks several domain-layer pieces against small inputs: search-key matching per SearchType,
 * label property names of alarm states and group types, panel tree labels, the system error table,
 * binding-key comparers used as dictionary comparers, alarm folder filter items walked one name
 * segment at a time, alarm export validation and Lua output, and the system error group's enable
 * event. Each test builds its own objects, and some build interface objects through
 * GlobalActionParserTests.Answers.Create with a dictionary keyed by member name.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.EventHandlers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.Alarm.Intellisense;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Tests.ScreenDesignToa;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class ModelsSearchAndAlarmTests
    {
        /// <summary>
        /// Carries only the key and the match mode that SearchItems is built from.
        /// </summary>
        private sealed class Params : ISearchParams
        {
            public string SearchKey { get; set; }

            public SearchType SearchType { get; set; }
        }

        /// <summary>
        /// Builds a new SearchItems for every call, so no assertion depends on an earlier one.
        /// </summary>
        private static bool Match(SearchType type, string key, string text) =>
            new SearchItems(new Params { SearchKey = key, SearchType = type }).DoesStringMatch(text);

        [Fact]
        public void OrMatchesOnAnyWordAndAndNeedsEveryWord()
        {
            // The key "pump valve" holds two words. OR passes because "valve" is in "Main Valve"
            // despite the case difference, and AND fails because "pump" is not. The third line
            // passes with both words present in another order.
            Assert.True(Match(SearchType.OR, "pump valve", "Main Valve"));
            Assert.False(Match(SearchType.AND, "pump valve", "Main Valve"));
            Assert.True(Match(SearchType.AND, "pump valve", "valve of the pump"));
        }

        [Fact]
        public void ExactMatchNeedsTheWholeTextAndContainsASubstring()
        {
            // ExactMatch compares the whole text without regard to case, so "Pump" matches "pump"
            // but not "pump1". Contains accepts "mp v" across the word gap, yet a key of one space
            // does not match although the text holds a space.
            Assert.True(Match(SearchType.ExactMatch, "Pump", "pump"));
            Assert.False(Match(SearchType.ExactMatch, "Pump", "pump1"));
            Assert.True(Match(SearchType.Contains, "mp v", "pump valve"));
            Assert.False(Match(SearchType.Contains, " ", "pump valve"));
        }

        [Fact]
        public void AlarmStatesAndGroupTypesNameTheirLabelProperties()
        {
            // Return maps to RTNLabel, and Invalid yields an empty name; group types map to the
            // names of their active-state properties.
            Assert.Equal(AlarmGroupPropertyNames.RTNLabel, AlarmState.Return.ToPropertyName());
            Assert.Equal(string.Empty, AlarmState.Invalid.ToPropertyName());
            Assert.Equal(AlarmGroupPropertyNames.ActiveSystemError, AlarmGroupType.SystemError.ToPropertyName());
            Assert.Equal(AlarmGroupPropertyNames.ActiveAlarmGroup, AlarmGroupType.Alarm.ToPropertyName());
        }

        [Fact]
        public void PanelLabelsNumberScreensByTheirTypeAndFallBackToTheDescription()
        {
            // The letter follows Type (C for CommonScreen, S for Screen) and the number is padded
            // to five digits: 42 becomes C00042, 7 becomes S00007. With a null name, Description
            // fills the text after the colon.
            Assert.Equal("C00042 : Top", new PanelTreeModel(42, "Top") { Type = "CommonScreen" }.DisplayLabel);
            Assert.Equal("S00007 : Alarms", new PanelTreeModel(7, null) { Type = "Screen", Description = "Alarms" }.DisplayLabel);
        }

        [Fact]
        public void SystemErrorTableKeepsTypeAndLevelOfItsEntries()
        {
            // Single throws if a code is missing or listed twice, so each checked code must appear
            // exactly once in Defaults.
            var a2132 = SystemError.Defaults.Single(e => e.ErrorCode == "A2132");
            Assert.Equal(SystemErrorLevel.Suppress, a2132.Level);
            Assert.Equal(SystemErrorType.Connection, SystemError.Defaults.Single(e => e.ErrorCode == "COM00001").SystemErrorType);
        }

        [Fact]
        public void BindingKeysThatCompareEqualFindEachOtherInTheirDictionaries()
        {
            // With VariablePairCollectionComparer, the key stored as 5/"Tag1" is found by Id 5
            // with no name, and the key with Id -1 is found by its name in other case,
            // "MOTOR.speed".
            var variables = new Dictionary<BindingSourceKeyValuePair, int>(new VariablePairCollectionComparer())
            {
                [new BindingSourceKeyValuePair { Id = 5, Name = "Tag1" }] = 1,
                [new BindingSourceKeyValuePair { Id = -1, Name = "Motor.Speed" }] = 2,
            };
            Assert.True(variables.ContainsKey(new BindingSourceKeyValuePair { Id = 5 }));
            Assert.True(variables.ContainsKey(new BindingSourceKeyValuePair { Id = -1, Name = "MOTOR.speed" }));

            // A recipe group renamed since its key was stored keeps its id.
            var recipes = new Dictionary<RecipeBindingSourceKeyValuePair, int>(new RecipePairCollectionComparer())
            {
                [new RecipeBindingSourceKeyValuePair { FamilyId = 1, FamilyName = "F", GroupId = 2, GroupName = "Old", IngredientName = "I" }] = 1,
            };
            // Only GroupName differs from the stored key, and the lookup still succeeds.
            Assert.True(recipes.ContainsKey(new RecipeBindingSourceKeyValuePair { FamilyId = 1, FamilyName = "F", GroupId = 2, GroupName = "New", IngredientName = "I" }));
        }

        [Fact]
        public void AnAlarmGroupKeyStoredWithItsNameIsFoundByItsIdAlone()
        {
            var groups = new Dictionary<BindingSourceKeyValuePair, int>(new AlarmBindingSourceKeyComparer())
            {
                [new BindingSourceKeyValuePair { Id = 3, Name = "Boiler" }] = 1,
            };

            // The entry stored as 3/"Boiler" is found by a key holding Id 3 and no name.
            Assert.True(groups.ContainsKey(new BindingSourceKeyValuePair { Id = 3 }));
        }

        [Fact]
        public void TheFolderLevelsOfAlarmVariablesSuggestTheSegmentsOfTheNamesThatReachThem()
        {
            // Each alarm carries only its variable name and null Properties. Both variable names
            // of group "Motors" begin with "Line.Pump".
            IAlarm Alarm(string variable) => GlobalActionParserTests.Answers.Create<IAlarm>(new Dictionary<string, object> { ["Properties"] = null, ["VariableName"] = variable });
            var group = GlobalActionParserTests.Answers.Create<IAlarmGroup>(new Dictionary<string, object> { ["Name"] = "Motors", ["Alarms"] = new[] { Alarm("Line.Pump"), Alarm("Line.Pump.Speed") } });
            var service = GlobalActionParserTests.Answers.Create<IAlarmService>(new Dictionary<string, object> { ["AlarmGroups"] = new[] { group } });

            // "Motors.Line.Pump." typed in a search field: the group, then a folder level per segment.
            var groupItem = new AlarmGroupFilterItem(service);
            // The folder item at level 0 matches the first segment after the group name, and
            // HasItem gets the item of the level before it.
            var line = new AlarmFolderFilterItem(service, 0);
            Assert.True(groupItem.HasItem("Motors", null) && line.HasItem("Line", groupItem));
            // Both variables continue with "Pump" after "Line", so the next level holds a single
            // folder item.
            var pump = line.NextItems.OfType<AlarmFolderFilterItem>().Single();
            Assert.True(pump.HasItem("Pump", line));
            var member = pump.NextItems.OfType<AlarmFolderFilterItem>().Single();
            // Afterwards GetFilterItem lists only "Speed": "Line.Pump" ends at Pump, and
            // "Line.Pump.Speed" has one segment beyond it.
            member.GetItem(string.Empty, pump);

            Assert.Equal(new[] { "Speed" }, member.GetFilterItem(string.Empty));
        }

        [Fact]
        public void TheAlarmExportFolderMayHoldASlashWhichItsFileNameMayNot()
        {
            // An ExportData struct with Enabled set to true, handed to the validator under
            // "Properties" together with the checked PropertyName.
            var properties = new PropertyCollection();
            properties.Add(new Property("ExportData") { Type = "Struct", Value = new PropertyCollectionCore(new IProperty[] { new Property("Enabled") { Type = "Bool", Value = new BoolValue(true) } }) });
            // Takes the level of the last ERROR_INVALIDCHARACTERS result; Last throws if the
            // validator returns none.
            ErrorLevels Check(string path, string value) => AlarmValidator.GetValidationFunction(path)(value, new Dictionary<string, object> { ["Properties"] = properties, ["PropertyName"] = path })
                .Last(e => e.ErrorMessageKey == "ERROR_INVALIDCHARACTERS").Level;

            // The same slash gives BuildError in OutputFileName but NoError in FolderName.
            Assert.Equal(ErrorLevels.BuildError, Check("ExportData.OutputFileName", "Alarm/Data"));
            Assert.Equal(ErrorLevels.NoError, Check("ExportData.FolderName", "Logs/Alarms"));
        }

        [Fact]
        public void TheAlarmExportScriptKeepsTheBackslashOfItsFileName()
        {
            // Export is disabled, and OutputFileName holds a single backslash (the C# literal
            // "Line1\\Alarms").
            var allAlarm = GlobalActionParserTests.Answers.Create<IAllAlarm>(new Dictionary<string, object>
            {
                ["Enabled"] = false, ["SelectedWriteOption"] = default(WriteDataTo), ["AppendDateTime"] = false, ["DetectModification"] = false,
                ["FolderName"] = "Logs", ["OutputFileName"] = "Line1\\Alarms", ["SaveStatus"] = 0, ["ErrorStatus"] = 0,
            });

            // The expected C# literal holds two backslash characters, so the Lua text must escape
            // the backslash inside its string, and Lua reads that back as one.
            Assert.Contains("OutputFileName = \"Line1\\\\Alarms\",", new AlarmExportLuaGenerator().GenerateAlarmExportLua(allAlarm));
        }

        [Fact]
        public void SwitchingTheSystemErrorGroupOffTellsItsListenersItIsOff()
        {
            var handler = ServiceEventHandler.GetDefaultEventHandler();
            // A system alarm group with id 1, created with the default handler so that its events
            // reach the subscription below.
            var group = new AlarmFactory(new AlarmPropertyFactory(new PropertyFactory(null, null)), null, handler, null).CreateSystemAlarmGroup(1, "SystemError");
            var published = new List<bool>();

            // The alarm screen's undo command writes the value through SetPropertyValue on the group's own property.
            using (handler.Subscribe<SystemErrorGroupEvent>(e => published.Add(e.EventArgs)))
            {
                // The subscription ends with the using block, so only events raised while setting
                // Enable are collected.
                group.SetPropertyValue(group.Properties.GetProperty(new[] { "Enable" }), new BoolValue(false));
            }

            // Exactly one event is published, and it carries false.
            Assert.Equal(new[] { false }, published);
        }
    }
}
