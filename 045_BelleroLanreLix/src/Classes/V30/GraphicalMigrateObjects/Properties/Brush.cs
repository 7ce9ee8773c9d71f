/*
 * Translates one brush description in a source XML property tree into the nested name/type/value
 * dictionaries the migration output uses. Migrate moves the inherited PropertyNavigator onto the
 * brush element's first child and picks a builder by that child's element name. The helpers then
 * read from that moved navigator, while the original element is used only to supply Width and
 * Height for gradients. GetColorValues turns each colour into either a palette index or a
 * hexadecimal RGB value. A blinking colour or transparency becomes a Color1/Color2 pair plus a
 * speed, and a bound value goes through the base MigrateProperty and gets a numeric fallback
 * colour.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Brush : BaseProperty
    {
        public Brush(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        { }

        /// <summary>
        /// Returns null when xmlPath selects nothing, the selected node has no child, the child's
        /// name is not one of the six handled brush kinds, or the chosen builder yields null.
        /// Otherwise the values are wrapped as a single "Brush" entry. Type codes written by the
        /// builders are 0 no fill, 1 solid, 2 pattern, 3 radial, 4 linear and 5 solid with blinking
        /// colours.
        /// </summary>
        public IDictionary<string, object> Migrate(string xmlPath)
        {
            // The navigator is captured before it is overwritten, because the gradient builders
            // read Width and Height from the original element rather than from the brush child.
            var heightWidthPropertyNavigator = this.PropertyNavigator;
            // The replacement persists on this instance, so every helper below reads relative to
            // the brush node, and a later call on the same instance would resolve xmlPath from
            // here.
            this.PropertyNavigator = this.PropertyNavigator.SelectNode(xmlPath);
            if (this.PropertyNavigator == null)
                return null;
            // The first child element names the brush kind, for example a LinearGradientBrush
            // element under the selected path.
            if (!this.PropertyNavigator.MoveToFirstChild())
                return null;

            List<object> values;
            switch (this.PropertyNavigator.Name)
            {
                case "NoFillBrush":
                    {
                        values = this.GetNoFillBrushValues();
                        break;
                    }
                case "Color":
                    {
                        values = this.GetSimpleColorValues();
                        break;
                    }
                case "SolidColorBrush":
                    {
                        values = this.GetSolidColorBrushValues();
                        break;
                    }
                case "LinearGradientBrush":
                    {
                        values = this.GetLinearGradientBrushValues(heightWidthPropertyNavigator);
                        break;
                    }
                case "RadialGradientBrush":
                    {
                        values = this.GetRadialGradientBrushValues(heightWidthPropertyNavigator);
                        break;
                    }
                case "PatternBrush":
                    {
                        values = this.GetPatternBrushValues();
                        break;
                    }
                default:
                    values = null;
                    break;
            }

            if (values == null)
                return null;
            return Utility.GetDictionary("Brush", PropertyValueType.Brush, values);
        }

        /// <summary>
        /// Builds a standalone brush of type 1 that refers to palette entry colorId with zero
        /// transparency, stored under the caller-supplied property name. It reads no navigator, so
        /// it can be called without an instance.
        /// </summary>
        public static IDictionary<string, object> GetColorNode(string property, int colorId)
        {
            var colorItems = new List<object>();
            var value = new List<object>()
            {
                    Utility.GetDictionary("ColorIndexEnabled", PropertyValueType.Bool, true),
                    Utility.GetDictionary("Value", PropertyValueType.Int, colorId),
                    Utility.GetDictionary("Transparency", PropertyValueType.Int, 0)
            };
            colorItems.Add("Color", PropertyValueType.Color, value);
            colorItems.Add("Type", PropertyValueType.Int, 1);
            return Utility.GetDictionary(property, PropertyValueType.Brush, colorItems);
        }

        /// <summary>
        /// Linear gradients are emitted as type 4 over a box starting at 0,0 with the original
        /// element's Width and Height. The start and end points derived from the snapped Angle
        /// follow, then the gradient stops.
        /// </summary>
        private List<object> GetLinearGradientBrushValues(XPathNavigator heightWidthPropertyNavigator)
        {
            var values = new List<object>()
            {
                Utility.GetDictionary("Type", PropertyValueType.Int, 4),
                Utility.GetDictionary("Left", PropertyValueType.Int, 0),
                Utility.GetDictionary("Top", PropertyValueType.Int, 0),
                Utility.GetDictionary("Width", PropertyValueType.Int, heightWidthPropertyNavigator.GetIntValueFromProperty("Width")),
                Utility.GetDictionary("Height", PropertyValueType.Int, heightWidthPropertyNavigator.GetIntValueFromProperty("Height"))
            };
            values.AddRange(GetAngleStartEndXYPoints(this.PropertyNavigator.GetIntValueFromProperty("Angle")));
            // AddIfNotNull keeps a null result from GetColorStops out of the list.
            values.AddIfNotNull(GetColorStops());
            return values;
        }

        private List<object> GetNoFillBrushValues()
        {
            var values = new List<object>()
            {
                Utility.GetDictionary("Type", PropertyValueType.Int, 0)
            };
            return values;
        }

        /// <summary>
        /// Pattern brushes carry the PatternStyle number plus a foreground and a background colour,
        /// each read from either a palette ColorID or a hexadecimal Value.
        /// </summary>
        private List<object> GetPatternBrushValues()
        {
            var values = new List<object>()
            {
                Utility.GetDictionary("Type", PropertyValueType.Int, 2),
                Utility.GetDictionary("Pattern", PropertyValueType.Int, this.PropertyNavigator.GetIntValueFromProperty("PatternStyle"))
            };

            // A ColorID takes precedence, and its colour entry is emitted with the palette flag
            // enabled.
            var foreColor = this.PropertyNavigator.GetNullableIntValueFromProperty("{ForeColor}/Color/{ColorID}");

            if (foreColor.HasValue)
            {
                values.Add("ForeColor", PropertyValueType.Color, this.GetColorDictionary(foreColor, this.PropertyNavigator.GetIntValueFromProperty("{ForeColor}/Color/{Transparency}")));
            }
            else
            {
                int colorValue;

                // For a blinking foreground only the first blink colour, Value1, is used; Value2
                // and the blink speed are not carried over.
                var blink = this.PropertyNavigator.SelectNode("{ForeColor}/Color/{Value}/Blink");
                if (blink != null)
                {
                    // If the hex text does not parse, or the node holds a Binding, no ForeColor
                    // entry is added at all.
                    if (this.GetColorCodeFromHex(blink, "Value1", out colorValue))
                    {
                        values.Add("ForeColor", PropertyValueType.Color, this.GetColorDictionary(colorValue, this.PropertyNavigator.GetIntValueFromProperty("{ForeColor}/Color/{Transparency}"), false));
                    }
                }
                else
                {
                    if (this.GetColorCodeFromHex(this.PropertyNavigator.SelectNode("{ForeColor}/Color"), "Value", out colorValue))
                    {
                        values.Add("ForeColor", PropertyValueType.Color, this.GetColorDictionary(colorValue, this.PropertyNavigator.GetIntValueFromProperty("{ForeColor}/Color/{Transparency}"), false));
                    }
                }
            }

            // The background follows the same ColorID-first order as the foreground.
            var backColor = this.PropertyNavigator.GetNullableIntValueFromProperty("{BackColor}/Color/{ColorID}");

            if (backColor.HasValue)
            {
                values.Add("BackColor", PropertyValueType.Color, GetColorDictionary(backColor, this.PropertyNavigator.GetIntValueFromProperty("{BackColor}/Color/{Transparency}")));
            }
            else
            {
                int colorValue;
                // Unlike the foreground, BackColor is added on both branches. When the hex Value
                // is missing, bound or unparsable, colour value 1 is written with the palette flag
                // off.
                if (!this.GetColorCodeFromHex(this.PropertyNavigator.SelectNode("{BackColor}/Color"), "Value", out colorValue))
                {
                    colorValue = 1;
                }
                values.Add("BackColor", PropertyValueType.Color, this.GetColorDictionary(colorValue, this.PropertyNavigator.GetIntValueFromProperty("{BackColor}/Color/{Transparency}"), false));
            }
            return values;
        }

        /// <summary>
        /// Radial gradients are type 3 over the same 0,0 Width by Height box. The centre is written
        /// both as the centre and as the start point, and the end point is the opposite corner
        /// chosen by GetRadialPoints.
        /// </summary>
        private List<object> GetRadialGradientBrushValues(XPathNavigator heightWidthPropertyNavigator)
        {
            var points = this.GetRadialPoints();
            var values = new List<object>()
                {
                    Utility.GetDictionary("Type", PropertyValueType.Int, 3),
                    Utility.GetDictionary("Left", PropertyValueType.Int, 0),
                    Utility.GetDictionary("Top", PropertyValueType.Int, 0),
                    Utility.GetDictionary("Width", PropertyValueType.Int, heightWidthPropertyNavigator.GetIntValueFromProperty("Width")),
                    Utility.GetDictionary("Height", PropertyValueType.Int, heightWidthPropertyNavigator.GetIntValueFromProperty("Height"))
                };
            values.Add(Utility.GetDictionary("HorizontalCenter", PropertyValueType.Int, points.Item1.X));
            values.Add(Utility.GetDictionary("VerticalCenter", PropertyValueType.Int, points.Item1.Y));
            values.Add(Utility.GetDictionary("StartPointX", PropertyValueType.Int, points.Item1.X));
            values.Add(Utility.GetDictionary("StartPointY", PropertyValueType.Int, points.Item1.Y));
            values.Add(Utility.GetDictionary("EndPointX", PropertyValueType.Int, points.Item2.X));
            values.Add(Utility.GetDictionary("EndPointY", PropertyValueType.Int, points.Item2.Y));
            // IsLogicalMode is set to true here, as it is for linear gradients.
            values.Add(Utility.GetDictionary("IsLogicalMode", PropertyValueType.Bool, true));
            values.AddIfNotNull(GetColorStops());
            return values;
        }

        /// <summary>
        /// Handles a Color element that sits directly under the brush path, whose ColorID or Value
        /// children are read in place.
        /// </summary>
        private List<object> GetSimpleColorValues()
        {
            return GetColorValues(this.PropertyNavigator);
        }

        /// <summary>
        /// SolidColorBrush nests its colour under {Color}/Color. A missing colour node returns
        /// null, which makes Migrate return null.
        /// </summary>
        private List<object> GetSolidColorBrushValues()
        {
            var colorPropertyNavigator = this.PropertyNavigator.SelectNode("{Color}/Color");
            if (colorPropertyNavigator == null)
                return null;

            var values = GetColorValues(colorPropertyNavigator);
            int type = 1;
            if (values == null)
                return null;
            else if (values.Any(x =>
            {
                var colorEntry = x as Dictionary<string, object>;
                if (colorEntry.ContainsKey("Name") && colorEntry["Name"].ToString() == "Color1")
                {
                    return true;
                }
                return false;
            }))
            {
                // ProcessColorId and ProcessColorValue add a Color1 entry only when they find a
                // Blink node, on either the colour or the transparency. Such a brush is therefore
                // tagged type 5 instead of 1.
                type = 5;
            }

            // Type is appended after the colour entries, so it ends up as the last item in the
            // list.
            values.Add("Type", PropertyValueType.Int, type);
            return values;
        }

        #region Helpers

        /// <summary>
        /// Brings the angle into 0..359 and rounds it to the nearest multiple of 45, rounding down
        /// when the remainder is 22 or less. For example, -30 becomes 330, whose remainder 15 gives
        /// 315, while 338 has remainder 23 and gives 360.
        /// </summary>
        private int ConvertToStepAngle(int angle)
        {
            int step_angle = 45;
            // The loop lifts negative angles before the modulo, since C# % keeps the sign of the
            // dividend.
            while (angle < 0)
                angle += 360;
            angle %= 360;

            int r = angle % step_angle;
            int d = step_angle / 2;

            if (r <= d)
                angle = (angle / step_angle) * step_angle;
            else
                angle = (angle / step_angle + 1) * step_angle;

            return angle;
        }

        /// <summary>
        /// Maps the snapped angle to start and end points on a 0 to 100 grid; for example, 90 runs
        /// from (50,100) to (50,0). The snapped angle, not the original, is what gets written as
        /// Angle.
        /// </summary>
        private List<object> GetAngleStartEndXYPoints(int originalAngle)
        {
            int angle = ConvertToStepAngle(originalAngle);
            int startXPoint, startYPoint, endXPoint, endYPoint;
            switch (angle)
            {
                case 45:
                    startXPoint = 100;
                    startYPoint = 100;
                    endXPoint = 0;
                    endYPoint = 0;
                    break;
                case 90:
                    startXPoint = 50;
                    startYPoint = 100;
                    endXPoint = 50;
                    endYPoint = 0;
                    break;
                case 135:
                    startXPoint = 0;
                    startYPoint = 100;
                    endXPoint = 100;
                    endYPoint = 0;
                    break;
                case 180:
                    startXPoint = 0;
                    startYPoint = 50;
                    endXPoint = 100;
                    endYPoint = 50;
                    break;
                case 225:
                    startXPoint = 0;
                    startYPoint = 0;
                    endXPoint = 100;
                    endYPoint = 100;
                    break;
                case 270:
                    startXPoint = 50;
                    startYPoint = 0;
                    endXPoint = 50;
                    endYPoint = 100;
                    break;
                case 315:
                    startXPoint = 100;
                    startYPoint = 0;
                    endXPoint = 0;
                    endYPoint = 100;
                    break;
                // Covers 0 and also 360, which ConvertToStepAngle returns for angles just below a
                // full turn. Both give a horizontal run from (100,50) to (0,50).
                default:
                    startXPoint = 100;
                    startYPoint = 50;
                    endXPoint = 0;
                    endYPoint = 50;
                    break;
            }

            var values = new List<object>()
            {
                Utility.GetDictionary("StartPointX", PropertyValueType.Int, startXPoint),
                Utility.GetDictionary("StartPointY", PropertyValueType.Int, startYPoint),
                Utility.GetDictionary("EndPointX", PropertyValueType.Int, endXPoint),
                Utility.GetDictionary("EndPointY", PropertyValueType.Int, endYPoint),
                Utility.GetDictionary("IsLogicalMode", PropertyValueType.Bool, true),
                Utility.GetDictionary("Angle", PropertyValueType.Int, angle)
            };
            return values;
        }

        /// <summary>
        /// Maps the source blink Speed to an index: 100 gives 0, 200 gives 1, 800 gives 3 and 1600
        /// gives 4. Any other value, 400 included, gives 2.
        /// </summary>
        private int GetBlinkSpeed(XPathNavigator propertyDetails)
        {
            var speed = propertyDetails.GetIntValueFromProperty("Speed");
            switch (speed)
            {
                case 100:
                    return 0;
                case 200:
                    return 1;
                case 800:
                    return 3;
                case 1600:
                    return 4;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Returns false with -1 when the node is missing or carries a Binding child, so bound
        /// colours are never parsed as hex. Otherwise the text has '#' removed and is parsed as
        /// hexadecimal; for example, "#FF8000" yields 16744448. On a parse failure it returns false
        /// and colorIndex is 0.
        /// </summary>
        private bool GetColorCodeFromHex(XPathNavigator propertyDetails, string propertyName, out int colorIndex)
        {
            if (propertyDetails == null || propertyDetails.SelectSingleNode("Binding") != null)
            {
                colorIndex = -1;
                return false;
            }
            if (int.TryParse(propertyDetails.GetStringValueFromProperty(propertyName).Replace("#", string.Empty), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out colorIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parameters are dynamic so the value can be an int, a nullable int or the binding
        /// dictionary produced by GetBindingOrValue. The ColorID paths pass colorIndexEnabled true,
        /// and the hex Value paths pass false.
        /// </summary>
        private List<object> GetColorDictionary(dynamic colorValue, dynamic transparency, bool colorIndexEnabled = true)
        {
            var colorProperties = new List<object>();
            colorProperties.Add(Utility.GetDictionary("ColorIndexEnabled", PropertyValueType.Bool, colorIndexEnabled));
            colorProperties.Add(Utility.GetDictionary("Value", PropertyValueType.Int, colorValue));
            colorProperties.Add(Utility.GetDictionary("Transparency", PropertyValueType.Int, transparency));
            return colorProperties;
        }

        /// <summary>
        /// Each GradientStop becomes a struct holding its Offset as a whole percentage and, if it
        /// has a colour, the entries from GetColorValues. For example, Offset "0.35" becomes 35,
        /// and text that fails to parse leaves the offset at 0.
        /// </summary>
        private Dictionary<string, object> GetColorStops()
        {
            var gradientStops = this.PropertyNavigator.Select(Utility.ConvertToXmlQuery("{Gradient}/GradientStops/GradientStop"));
            var colorStopValue = new List<object>();
            foreach (XPathNavigator gradientStop in gradientStops)
            {
                double offset;
                // The invariant culture makes "0.35" parse the same way on machines whose decimal
                // separator is a comma.
                double.TryParse(gradientStop.GetStringValueFromProperty("Offset"), NumberStyles.Float, CultureInfo.InvariantCulture, out offset);
                var value = new List<object>()
                {
                    Utility.GetDictionary("Offset", PropertyValueType.Int, (int)Math.Round(offset * 100))
                };
                var color = gradientStop.SelectNode("{Color}/Color");
                if (color != null)
                    value.AddRange(GetColorValues(color));

                // Each stop is wrapped in a dictionary with a single "Value" key holding its item
                // list.
                colorStopValue.Add(new Dictionary<string, object>()
                {
                    { "Value", value }
                });
            }
            return Utility.GetDictionary("ColorStops", PropertyValueType.StructList, PropertyValueType.List, colorStopValue);
        }

        /// <summary>
        /// ColorID wins over Value when both exist. When neither is present, the result is an empty
        /// list rather than null.
        /// </summary>
        private List<object> GetColorValues(XPathNavigator colorPropertyDetails)
        {
            var values = new List<object>();
            if (colorPropertyDetails.SelectNode("{ColorID}") != null)
            {
                values = this.ProcessColorId(colorPropertyDetails);
            }
            else if (colorPropertyDetails.SelectNode("{Value}") != null)
            {
                values = this.ProcessColorValue(colorPropertyDetails);
            }

            return values;
        }

        /// <summary>
        /// The end point is the corner opposite the centre on a 0 to 100 grid: a centre coordinate
        /// of 50 or less maps to 100 on that axis, otherwise to 0. For example, centre (30,70)
        /// gives end (100,0).
        /// </summary>
        private Tuple<Point, Point> GetRadialPoints()
        {
            var horizontalCenter = this.PropertyNavigator.GetIntValueFromProperty("HorizontalCenter");
            var verticalCenter = this.PropertyNavigator.GetIntValueFromProperty("VerticalCenter");

            var startPoint = new Point(horizontalCenter, verticalCenter);
            var endPoint = new Point(startPoint.X <= 50 ? 100 : 0, startPoint.Y <= 50 ? 100 : 0);

            return new Tuple<Point, Point>(startPoint, endPoint);
        }

        /// <summary>
        /// Handles palette-indexed colours, all with the palette flag on. A Blink under ColorID
        /// yields two colours sharing one Transparency, and a Blink under Transparency yields the
        /// same ColorID twice with two transparencies. Otherwise a single Color entry is produced.
        /// </summary>
        private List<object> ProcessColorId(XPathNavigator propertyDetails)
        {
            var values = new List<object>();
            var blink = propertyDetails.SelectNode("{ColorID}/Blink");
            if (blink != null)
            {
                values.Add("Speed", PropertyValueType.Int, this.GetBlinkSpeed(blink));
                values.Add("Color1", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(blink, "Value1"), propertyDetails.GetIntValueFromProperty("Transparency")));
                values.Add("Color2", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(blink, "Value2"), propertyDetails.GetIntValueFromProperty("Transparency")));
            }
            else
            {
                var transparencyBlink = propertyDetails.SelectNode("{Transparency}/Blink");
                if (transparencyBlink != null)
                {
                    values.Add("Speed", PropertyValueType.Int, this.GetBlinkSpeed(transparencyBlink));
                    values.Add("Color1", PropertyValueType.Color, this.GetColorDictionary(propertyDetails.GetIntValueFromProperty("ColorID"), transparencyBlink.GetIntValueFromProperty("Value1")));
                    values.Add("Color2", PropertyValueType.Color, this.GetColorDictionary(propertyDetails.GetIntValueFromProperty("ColorID"), this.GetBindingOrValue(transparencyBlink, "Value2")));
                }
                else
                {
                    // ColorID may itself be bound, in which case the binding dictionary from
                    // GetBindingOrValue becomes the colour value.
                    values.Add("Color", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(propertyDetails, "ColorID"), propertyDetails.GetIntValueFromProperty("Transparency")));
                }
            }
            return values;
        }

        /// <summary>
        /// For a property with a Binding child, returns the "Value" dictionary from the base
        /// MigrateProperty, with any non-null FallbackValue replaced by a numeric colour. Without a
        /// binding, isHexvalue tries hex parsing first, and otherwise the property is read as an
        /// int.
        /// </summary>
        private object GetBindingOrValue(XPathNavigator propertyDetails, string property, bool isHexvalue = false)
        {
            if (propertyDetails.SelectNode("{" + property + "}/Binding") != null)
            {
                var colorValue = this.MigrateProperty(propertyDetails, "{" + property + "}", property, PropertyValueType.Int)["Value"] as Dictionary<string, object>;

                // The fallback comes from the bound SolidColorBrush. Its ColorID is looked up in
                // Utility.ColorSet only for hex callers when a colour set exists; otherwise its
                // hex Value is parsed, giving 0 when parsing fails.
                if (colorValue["FallbackValue"] != null)
                {
                    var assetId = propertyDetails.GetNullableIntValueFromProperty("{Value}/Binding/{Source}/PropertyBinding/{Value}/SolidColorBrush/{Color}/Color/{ColorID}");
                    if (assetId.HasValue && isHexvalue && Utility.ColorSet != null)
                    {
                        colorValue["FallbackValue"] = Utility.ColorSet.GetColorValue(assetId.Value);
                    }
                    else
                    {
                        var fallbackValue = propertyDetails.GetStringValueFromProperty("{Value}/Binding/{Source}/PropertyBinding/{Value}/SolidColorBrush/{Color}/Color/{Value}");

                        fallbackValue = fallbackValue.Replace("#", string.Empty);
                        int value;
                        colorValue["FallbackValue"] = int.TryParse(fallbackValue, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out value) ? value : 0;
                    }
                }
                return colorValue;
            }
            else
            {
                int value = 0;

                // Hex text that does not parse falls through to the plain int read of the same
                // property.
                if (isHexvalue && this.GetColorCodeFromHex(propertyDetails, property, out value))
                {
                    return value;
                }
                else
                {
                    return propertyDetails.GetIntValueFromProperty(property);
                }
            }
        }

        /// <summary>
        /// Follows the same three blink cases as ProcessColorId, but the colour comes from hex
        /// Value text and the palette flag is off. The transparencies may also be bound.
        /// </summary>
        private List<object> ProcessColorValue(XPathNavigator propertyDetails)
        {
            var values = new List<object>();
            var blink = propertyDetails.SelectNode("{Value}/Blink");
            if (blink != null)
            {
                values.Add("Speed", PropertyValueType.Int, this.GetBlinkSpeed(blink));
                values.Add("Color1", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(blink, "Value1", true), propertyDetails.GetIntValueFromProperty("Transparency"), false));
                values.Add("Color2", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(blink, "Value2", true), propertyDetails.GetIntValueFromProperty("Transparency"), false));
            }
            else
            {
                // A blinking transparency repeats the same Value colour for Color1 and Color2,
                // which then differ only in transparency.
                var transparencyBlink = propertyDetails.SelectNode("{Transparency}/Blink");
                if (transparencyBlink != null)
                {
                    values.Add("Speed", PropertyValueType.Int, this.GetBlinkSpeed(transparencyBlink));
                    values.Add("Color1", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(propertyDetails, "Value", true), this.GetBindingOrValue(transparencyBlink, "Value1"), false));
                    values.Add("Color2", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(propertyDetails, "Value", true), this.GetBindingOrValue(transparencyBlink, "Value2"), false));
                }
                else
                {
                    values.Add("Color", PropertyValueType.Color, this.GetColorDictionary(this.GetBindingOrValue(propertyDetails, "Value", true), propertyDetails.GetIntValueFromProperty("Transparency"), false));
                }
            }
            return values;
        }
        #endregion
    }
}
