/*
 * Checks how screen design property values are saved, cloned, matched against defaults and parsed.
 * Properties come from the IntProperty helper and are wrapped in collections or list values. Each
 * test then reads back the save dictionary, the clone, the adjusted children, the list or the
 * parsed value.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class ModelsPropertyTests
    {
        private static Property IntProperty(string name, int value) =>
            new Property(name) { Type = "Int", Value = new IntValue(value) };

        [Fact]
        public void SavedCollectionSkipsDefaultPropertiesAndKeepsBaseTypeAndBindable()
        {
            var changed = IntProperty("Speed", 5);
            changed.AddOrUpdateAdditionalProperty("BaseType", "INT");
            var untouched = IntProperty("Unused", 0);
            untouched.IsDefault = true;
            var bound = IntProperty("Level", 1);
            bound.Bindable = Bindable.ReadWrite;

            // The collection saves its entries as a list under Value; the default property is left
            // out, so saved[1] is the bound Level property.
            var saved = (IList<object>)new PropertyCollectionCore(new IProperty[] { changed, untouched, bound }).GetSaveDictionary()["Value"];

            Assert.Equal(2, saved.Count);
            var first = (IDictionary<string, object>)saved[0];
            Assert.Equal("Speed", first["Name"]);
            Assert.Equal("INT", first["BaseType"]);
            // No Bindable key is written for a property whose Bindable was not set.
            Assert.False(first.ContainsKey("Bindable"));
            Assert.Equal(Bindable.ReadWrite, ((IDictionary<string, object>)saved[1])["Bindable"]);
        }

        [Fact]
        public void CloneCarriesTheAdditionalProperties()
        {
            var property = IntProperty("Address", 3);
            property.AddOrUpdateAdditionalProperty("XPathValue", "/Device/Port");

            var clone = property.Clone();

            Assert.Equal("/Device/Port", clone.GetValueOrDefault("XPathValue"));
            Assert.True(property.Value.IsSame(clone.Value));
        }

        [Fact]
        public void AdjustingToDefaultsAddsAMissingChildWhoseNameIsPartOfAnotherChildsName()
        {
            var ethernet = new Property("Ethernet") { Type = "Struct", Value = new PropertyCollectionCore(new IProperty[] { IntProperty("IPAddressMode", 1) }) };
            var properties = new PropertyCollection();
            properties.Add(ethernet);
            // IPAddress is a prefix of IPAddressMode, so a match by partial name would count it as
            // present; the default must still add it.
            properties.Defaults = new IProperty[]
            {
                new Property("Ethernet") { Type = "Struct", Value = new PropertyCollectionCore(new IProperty[] { IntProperty("IPAddress", 0), IntProperty("IPAddressMode", 0) }) }
            };

            new TOAHelper.DummyPropertyObject("Target") { Properties = properties }.AdjustPropertiesToDefaults();

            // The existing child stays first and the added one follows it.
            Assert.Equal(new[] { "IPAddressMode", "IPAddress" }, ethernet.Children.Select(c => c.Name));
        }

        [Fact]
        public void AnEntrySetPastTheEndOfAListIsAddedAndItsChangesReachTheList()
        {
            var list = new ListValue(new List<IPropertyCollectionValue>());
            var speed = IntProperty("Speed", 1);
            var changed = new List<string>();
            list.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Index 3 is past the end of an empty list; the entry is added, giving a Count of 1
            // rather than filling the gap.
            list[3] = new PropertyCollectionCore(new IProperty[] { speed });
            // Changing a property inside the added entry must raise the list's PropertyChanged
            // with the name Value.
            speed.Value = new IntValue(2);

            Assert.Equal(1, list.Count);
            Assert.Contains("Value", changed);
        }

        [Fact]
        public void AlarmMessageSavesBindableOnlyWhenItIsNotNone()
        {
            // The pattern yields null when CreateDefault returns another type, and Assert.Empty
            // throws on null, so the default must be an AlarmMessage with an empty save
            // dictionary.
            Assert.Empty(AlarmMessage.CreateDefault() is AlarmMessage m ? m.GetSaveDictionary() : null);
            Assert.Equal(Bindable.ReadOnly, new AlarmMessage("Hot", 1, Bindable.ReadOnly).GetSaveDictionary()["Bindable"]);
        }

        [Fact]
        public void ASavedExpressionKeepsNamesHoldingAndOrOr()
        {
            // Lua operators ~=, and, or become !=, &&, ||, while Handle, Motor and Sensor keep the
            // and and or inside their names.
            Assert.Equal("Motor != 0 && Handle || Sensor", new ExpressionValue("Motor ~= 0 and Handle or Sensor").Value);
        }

        [Fact]
        public void AnAlarmFilterShowingNothingClonesToTheSame()
        {
            var nothingShown = new CriteriaValue { ShowSystemError = false };

            // A filter with ShowSystemError off must equal its clone by value.
            Assert.Equal(nothingShown, nothingShown.Clone());
        }

        [Fact]
        public void ADoubleValueReadsTheSameOnAMachineWithADecimalComma()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes 1,5 and treats a point as a group separator, so reading "1.5" with the
            // current culture would give 15; the value must be read with a culture that keeps the
            // point.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, ((DoubleValue)PropertyHelper.GetPropertyValue("1.5", "Double")).Value);
                Assert.Equal(1.5, ((DoubleValue)PropertyHelper.GetPropertyValue(1.5, "Double")).Value);
            }
            finally
            {
                // The thread's culture is put back even when an assertion fails, so later tests on
                // the thread are not affected.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
