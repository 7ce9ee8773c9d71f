/*
 * Tests that build small V24 XML nodes and run the V30 graphical, trigger and expression migrators
 * on them, checking the nested name/value dictionaries and lists they return. Every test except
 * the trigger and expression ones first calls Utility.Init with a new ServiceLocator before
 * migrating. V24Object shapes the input and ValueOf reads one named entry out of a migrated
 * property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.LanreLix.Classes.V30;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Classes.V30.TOA.Triggers;
using Bellero.LanreLix.Common;
using Xunit;
using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;
using Canvas = Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Canvas;

namespace Bellero.Tests.Migration
{
    public class PropertyMigrationTests
    {
        /// <summary>
        /// Adds one Property child per pair, with the id as its ID attribute and the value as its
        /// text; for example ("Width", "120") gives &lt;Property
        /// ID="Width"&gt;120&lt;/Property&gt;. The navigator starts at the document, so selecting
        /// the element name lands on the root element.
        /// </summary>
        private static XPathNavigator V24Object(string element, params (string Id, string Value)[] properties)
        {
            var node = new XElement(element);
            foreach (var (id, value) in properties)
            {
                node.Add(new XElement("Property", new XAttribute("ID", id), value));
            }

            return new XDocument(node).CreateNavigator().SelectSingleNode(element);
        }

        /// <summary>
        /// A migrated property keeps its parts in its "Value" list as dictionaries with "Name" and
        /// "Value"; Single throws unless exactly one part has the given name.
        /// </summary>
        private static object ValueOf(IDictionary<string, object> property, string name)
        {
            return ((List<object>)property["Value"]).Cast<IDictionary<string, object>>().Single(x => (string)x["Name"] == name)["Value"];
        }

        [Fact]
        public void AV24WidthBecomesTheCurrentIntPropertyAndALineTakesTheSpanOfItsEnds()
        {
            // As V30Project does before the panels are migrated (the property mapper is not needed here).
            Utility.Init(null, new ServiceLocator());

            var rectangle = PropertyHelper.GetProperty(new Width(V24Object("Rectangle", ("Type", "Rectangle"), ("Width", "120"))).Migrate());
            // The line has no Width property, so its width is expected from its ends: X1 10 and X2
            // 4 give 6.
            var line = PropertyHelper.GetProperty(new Width(V24Object("Line", ("Type", "Line"), ("X1", "10"), ("X2", "4"))).Migrate());

            Assert.Equal("Width", rectangle.Name);
            Assert.Equal(120, ((IntValue)rectangle.Value).Value);
            Assert.Equal(6, ((IntValue)line.Value).Value);
        }

        [Fact]
        public void AGradientStopKeepsAFractionalOffset()
        {
            Utility.Init(null, new ServiceLocator());
            // The offset is written as the fraction 0.5 and is expected back as 50, so a fraction
            // of 0.5 maps to 50.
            var fill = XElement.Parse("<Property ID='Fill'><LinearGradientBrush><Property ID='Gradient'><GradientStops>" +
                "<GradientStop><Property ID='Offset'>0.5</Property></GradientStop></GradientStops></Property></LinearGradientBrush></Property>");
            var rectangle = new XDocument(new XElement("Rectangle", fill)).CreateNavigator().SelectSingleNode("Rectangle");

            var brush = new Brush(rectangle).Migrate("{Fill}");

            // The stop sits three levels down: the brush's ColorStops part, then that part's
            // single stop, then the stop's Offset part; OfType skips entries that are not
            // dictionaries.
            var stops = ((List<object>)brush["Value"]).OfType<IDictionary<string, object>>().Single(x => (string)x["Name"] == "ColorStops");
            var stop = (IDictionary<string, object>)((List<object>)stops["Value"]).Single();
            var offset = ((List<object>)stop["Value"]).OfType<IDictionary<string, object>>().Single(x => (string)x["Name"] == "Offset");
            Assert.Equal(50, offset["Value"]);
        }

        [Fact]
        public void AClosedPathWithLowercaseCommandsAndTwoSubpathsKeepsEveryCommand()
        {
            Utility.Init(null, new ServiceLocator());
            // The command letters are M l Z M L Z, so the expected string keeps the lowercase l
            // and both subpaths in order.
            var path = new Path(V24Object("ClosedPath", ("Type", "ClosedPath"), ("Width", "96"), ("Height", "96"),
                ("Data", "M 0,0 l 96,96 Z M 0,96 L 96,0 Z"))).Migrate();

            Assert.Equal("MlZMLZ", ValueOf(path, "Commands"));
        }

        [Fact]
        public void AStateRangeItemWithoutARangeValueKeepsItsPlaceAmongTheConditions()
        {
            Utility.Init(null, new ServiceLocator());
            // The first RangeItem's Input is the plain text 5 with no RangeValue; only the second
            // has a RangeValue, whose LowLevel is 100.
            var lamp = new XElement("StateLamp", new XElement("Property", new XAttribute("ID", "State"),
                new XElement("Binding", new XElement("Property", new XAttribute("ID", "Converter"),
                    new XElement("RangeConverter",
                        new XElement("RangeItem", new XElement("Property", new XAttribute("ID", "Input"), "5")),
                        new XElement("RangeItem", new XElement("Property", new XAttribute("ID", "Input"),
                            new XElement("RangeValue", new XElement("Property", new XAttribute("ID", "LowLevel"), "100")))))))));

            var conditions = (List<object>)new StateConditions(new XDocument(lamp).CreateNavigator().SelectSingleNode("StateLamp")).Migrate()["Value"];

            Assert.Equal(2, conditions.Count);
            // The second condition's Value list holds one entry, and its LhsValue is expected as
            // the number 100 read from LowLevel.
            var second = (IDictionary<string, object>)((List<object>)((IDictionary<string, object>)conditions[1])["Value"]).Single();
            Assert.Equal(100, ValueOf(second, "LhsValue"));
        }

        [Fact]
        public void ACanvasKeepsOnlyLeftAndTopInTheLocationOfItselfAndOfItsChild()
        {
            Utility.Init(null, new ServiceLocator());
            // Only Canvas.Left and Width are given, for both the canvas (20, 200) and its
            // rectangle child (5, 50), yet each Location is expected to hold Left and Top in that
            // order and nothing more.
            var canvas = new XElement("Canvas", new XElement("Property", new XAttribute("ID", "Canvas.Left"), "20"),
                new XElement("Property", new XAttribute("ID", "Width"), "200"),
                new XElement("Rectangle", new XElement("Property", new XAttribute("ID", "Type"), "Rectangle"),
                    new XElement("Property", new XAttribute("ID", "Canvas.Left"), "5"), new XElement("Property", new XAttribute("ID", "Width"), "50")));

            var group = new Canvas(new XDocument(canvas).CreateNavigator().SelectSingleNode("Canvas"), new GraphicObjectFactory(), null).Migrate();

            var child = (IDictionary<string, object>)((List<object>)group["Children"]).Single();
            foreach (var properties in new[] { (List<object>)group["Properties"], (List<object>)child["Properties"] })
            {
                var location = properties.Cast<IDictionary<string, object>>().Single(x => (string)x["Name"] == "Location");
                Assert.Equal(new[] { "Left", "Top" }, ((List<object>)location["Value"]).Cast<IDictionary<string, object>>().Select(x => (string)x["Name"]));
            }
        }

        [Fact]
        public void AMonthlyTriggerOnTheThirdAndTheTwentyThirdGivesTheirOrdinalsWithRd()
        {
            // ScheduleTrigger takes a domain layer whose ProjectService is the project service
            // built here, with TargetService set to null; this test calls no Utility.Init.
            var projectService = Answers.Create<IProjectService>(new Dictionary<string, object> { ["TargetService"] = null });
            var trigger = new ScheduleTrigger(Answers.Create<IDomainLayer>(new Dictionary<string, object> { ["ProjectService"] = projectService }));

            // Days are separated by a pipe in V24; the result joins them with a comma, and both 3
            // and 23 take the suffix rd.
            var node = trigger.Migrate(V24Object("Trigger", ("Frequency", "Monthly"), ("Time", "08:30:00"), ("Day", "3|23")), null);

            Assert.Equal("3rd,23rd", ((ScheduleMonthlyTriggerToken)node.Token).SelectedDates);
        }

        [Fact]
        public void AV24ExpressionWithAsinAndSinBecomesTwoMathCalls()
        {
            // asin is expected as a whole call rather than having its sin part rewritten, and the
            // spaces around + are expected to be dropped.
            Assert.Equal("Math.asin(x)+Math.sin(y)", Utility.Convertv24ExpressionTov30("asin(x) + sin(y)"));
        }
    }
}
