/*
 * Migrates shape geometry and line styling: star and polygon settings, size, line cap, arrow
 * markers, stroke colour and path data. Path does most of the work. It picks a builder by the Type
 * property, parses the points or path commands, and rescales each coordinate into a 0 to 3072 box.
 * The scaling multiplies by 3072 divided by the object's width or height and rounds up. Symmetric
 * and StrokeArrow call AssignNavigator and then query relative to the element it selects.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using System.Linq;
using System;
using System.Globalization;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Symmetric : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Symmetric(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            List<object> values = new List<object>();
            // InsideRadius is read before AssignNavigator because the later queries are relative
            // to the Symmetric element. When AssignNavigator fails, the struct holds only the
            // radius.
            values.AddIfNotNull(MigrateProperty("{InsideRadius}", "InnerRadius", PropertyValueType.Int, null));

            if (AssignNavigator("{Symmetric}/Symmetric"))
            {
                values.AddIfNotNull(MigrateProperty("{StarShape}", "StarShape", PropertyValueType.Bool, null));
                values.AddIfNotNull(MigrateProperty("{NumberOfNodes}", "NumberOfNodes", PropertyValueType.Int, null));
            }
            return Utility.GetDictionary("Symmetric", PropertyValueType.Struct, values);
        }
    }

    internal class Size : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Size(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("Size"), "Size", PropertyValueType.Int, null);
        }
    }

    internal class Cap : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Cap(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty("{Line}/LineStyle/{Cap}", "Cap", PropertyValueType.Enum, null);
        }
    }

    internal class StrokeArrow : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public StrokeArrow(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // Without an Arrow element the object gets no Marker entry at all, rather than an
            // empty struct.
            if (!AssignNavigator("{Line}/LineStyle/{Arrow}/Arrow"))
            {
                return null;
            }

            List<object> values = new List<object>();
            values.AddIfNotNull(MigrateProperty("{StartStyle}", "StartStyle", PropertyValueType.Enum, null));
            values.AddIfNotNull(MigrateProperty("{EndStyle}", "EndStyle", PropertyValueType.Enum, null));
            return Utility.GetDictionary("Marker", PropertyValueType.Struct, values);
        }
    }

    internal class Stroke : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Stroke(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // For these object kinds, matched case-insensitively by element name, there is no
            // Stroke entry when the line colour is missing, has no child element, or is a
            // NoFillBrush. Other kinds always go straight to MigrateColor.
            if (new[] {"ARC", "SCALE", "POLYLINE", "BEZIER", "LINE"}
                              .Contains(PropertyNavigator.Name.ToUpper()))
            {
                var node = PropertyNavigator.SelectNode("{Line}/LineStyle/{LineColor}");
                if (node == null || !node.MoveToFirstChild() || node.Name == "NoFillBrush")
                {
                    return null;
                }
            }

            return MigrateColor("{Line}/LineStyle/{LineColor}", "Stroke");
        }
    }

    internal class Path : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        /// <summary>
        /// Side length of the target coordinate box; path coordinates are scaled so the object's
        /// width and height each span 0 to 3072.
        /// </summary>
        private const int DIFFERENTIATOR = 3072;

        public Path(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // An unrecognised Type leaves the list empty, so Path is emitted as an empty struct; a
            // builder that finds bound data returns null instead.
            string type = PropertyNavigator.GetStringValueFromProperty("Type");
            List<object> dataList = new List<object>();
            switch (type)
            {
                case "Polygon":
                    dataList = GetPolygonValues();
                    break;
                case "Polyline":
                    dataList = GetPolylineValues();
                    break;
                case "OpenPath":
                case "ClosedPath":
                    dataList = GetBezierPathValues();
                    break;
                case "Line":
                    dataList = GetLinePathValues();
                    break;
            }
            return Utility.GetDictionary("Path", PropertyValueType.Struct, dataList);
        }

        /// <summary>
        /// Height adjusted with GDI Height
        /// </summary>
        private decimal GetAdjustedHeight()
        {
            // A missing Height converts to 0. A zero height gives a factor of 0 instead of
            // dividing by zero, so every y coordinate becomes 0. For example, height 50 gives 3072
            // / 50 = 61.44.
            decimal height = Convert.ToDecimal(PropertyNavigator.GetNullableIntValueFromProperty("Height"));

            if (height == 0.0M)
                return 0.0M;

            return DIFFERENTIATOR / height;
        }

        /// <summary>
        /// Width adjusted with GDI Width
        /// </summary>
        private decimal GetAdjustedWidth()
        {
            // Works like the height factor: width 100 gives 30.72, and a zero or missing width
            // gives 0.
            decimal width = Convert.ToDecimal(PropertyNavigator.GetNullableIntValueFromProperty("Width"));
            if (width == 0.0M)
                return 0.0M;

            return DIFFERENTIATOR / width;
        }

        private List<object> GetBezierPathValues()
        {
            bool isOpenPath = PropertyNavigator.GetStringValueFromProperty("Type").Equals("OpenPath");
            XPathNavigator node = PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("Data"));

            if (node == null || node.InnerXml.Contains("Binding"))
            {
                return null;
            }

            List<int> indexOfCommands = new List<int>();
            // Records the position of every M, C, L or Z in either case. Any other letter, such as
            // an exponent e, stays part of the numbers, which NumberStyles.Float parses later.
            for (int i = 0; i < node.Value.Length; i++)
            {
                if (char.IsLetter(node.Value[i]) &&
                  new[] { 'M', 'C', 'L', 'Z' }.Contains(char.ToUpper(node.Value[i])))
                {
                    indexOfCommands.Add(i);
                }
            }

            // Number of values that one occurrence of each command consumes. The Z entry is never
            // used as a divisor, because Z is written once by the ternary below.
            Dictionary<char, int> dataCount = new Dictionary<char, int>()
          {
            {'M',2},
            {'C',6},
            {'L',2},
            {'Z',1}
          };

            string commands = "";
            List<string> dataArray = new List<string>();
            for (int i = 0; i < indexOfCommands.Count; i++)
            {
                // A command at the very end of the string has nothing after it and is skipped, so
                // a trailing Z is not written here. For example, M0,0 C1,1 2,2 3,3 L4,4 gives the
                // commands MCL and ten values.
                if (node.Value.Length != indexOfCommands[i] + 1)
                {
                    string[] data = (indexOfCommands.Count != i + 1) ? node.Value.Substring(indexOfCommands[i] + 1, (indexOfCommands[i + 1] - indexOfCommands[i] - 1)).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                      : node.Value.Substring(indexOfCommands[i] + 1).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    dataArray.AddRange(data);
                    // A command taking 6 values followed by 12 values is written twice, as "CC"; a
                    // lowercase command is written lowercase but is looked up by its uppercase
                    // character, and a Z is always written once.
                    commands += new string(node.Value[indexOfCommands[i]], char.ToUpper(node.Value[indexOfCommands[i]]) == 'Z' ? 1 : data.Count() / dataCount[char.ToUpper(node.Value[indexOfCommands[i]])]);
                }
            }
            // A ClosedPath always ends in Z even when its data leaves the Z out; an OpenPath is
            // kept as parsed.
            if (!isOpenPath && !commands.EndsWith("Z"))
            {
                commands += "Z";
            }

            // Values alternate x then y across all commands, so even positions scale by width and
            // odd positions by height. Each is rounded up and written in invariant culture; for
            // example, x 10 at width 100 gives 307.2, written as 308.
            List<string> dataList = dataArray.Select((item, i) =>
            {
                if (i % 2 != 0)
                {
                    return Math.Ceiling(decimal.Parse(item, NumberStyles.Float) * GetAdjustedHeight()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                return Math.Ceiling(decimal.Parse(item, NumberStyles.Float) * GetAdjustedWidth()).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }).ToList();

            List<object> values = new List<object>();
            values.Add("Commands", PropertyValueType.String, commands);
            values.Add("Data", PropertyValueType.Points, string.Join(",", dataList));
            return values;
        }

        private List<object> GetLinePathValues()
        {
            int X1 = PropertyNavigator.GetIntValueFromProperty("X1");
            int Y1 = PropertyNavigator.GetIntValueFromProperty("Y1");
            int X2 = PropertyNavigator.GetIntValueFromProperty("X2");
            int Y2 = PropertyNavigator.GetIntValueFromProperty("Y2");

            // The line is placed on a diagonal of the 0 to 3072 box, starting at the corner that
            // matches its direction. X1 10, Y1 50, X2 100, Y2 20 gives 0,3072,3072,0, and equal
            // coordinates start at 3072 and end at 0.
            int dataX1 = X2 > X1 ? 0 : DIFFERENTIATOR;
            int dataY1 = Y2 > Y1 ? 0 : DIFFERENTIATOR;
            int dataX2 = DIFFERENTIATOR - dataX1;
            int dataY2 = DIFFERENTIATOR - dataY1;

            string dataList = dataX1 + "," + dataY1 + "," + dataX2 + "," + dataY2;
            return new List<object>{
        Utility.GetDictionary("Data",PropertyValueType.Points,dataList)
      };
        }

        private List<object> GetPolygonValues()
        {
            // Fewer than two points are padded with zeros up to four values, so the command string
            // always contains at least one L.
            int minimumDataCounts = 4;
            List<object> values = new List<object>();
            XPathNavigator node = PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("Points"));

            if (node == null || node.InnerXml.Contains("Binding"))
            {
                return null;
            }

            // Points are split on commas only and scaled like path data: even positions by width,
            // odd positions by height.
            List<string> dataList = node.Value.Split(',').Select((item, i) =>
            {
                if (i % 2 != 0)
                {
                    return Math.Ceiling(Convert.ToDecimal(item) * GetAdjustedHeight()).ToString();
                }
                return Math.Ceiling(Convert.ToDecimal(item) * GetAdjustedWidth()).ToString();
            }).ToList();

            if (dataList != null)
            {
                while (minimumDataCounts > dataList.Count())
                {
                    dataList.Add("0");
                }
            }

            // One M for the first point, one L for each further point and a closing z, so six
            // values give MLLz.
            string commands = "M" + new string('L', dataList.Count / 2 - 1) + "z";
            values.Add("Commands", PropertyValueType.String, commands);
            values.Add("Data", PropertyValueType.Points, string.Join(",", dataList));
            return values;
        }

        private List<object> GetPolylineValues()
        {
            List<object> values = GetPolygonValues();
            if (values == null)
            {
                return null;
            }
            // The first entry is the Commands value built by GetPolygonValues. Cutting its last
            // character removes the closing z so that a polyline stays open; for example, MLLz
            // becomes MLL.
            Dictionary<string, object> data = values[0] as Dictionary<string, object>;
            data["Value"] = data["Value"].ToString().Substring(0, data["Value"].ToString().Length - 1);

            return values;
        }
    }
}
