/*
 * Turns brush settings held in script tables or plain dictionaries into the property-description
 * lists that PropertyHelper.GetStructElementValue consumes, and rebuilds brush contents when the
 * brush type changes. The public Convert methods each emit an ordered list of Name/Type/Default
 * dictionaries through AddListProperty, where a value found in the input overrides the supplied
 * default. CreateContents dispatches by target type to private Create* methods. Those build a
 * fresh script table from the colors of the current brush, falling back to a default brush and
 * then to BrushItemDefaultValues, and run it back through the matching Convert method. The
 * remaining members cover color-stop construction, validation ranges for radial centers,
 * conversion to ColorElement, and enum items for editors.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.CommonControls;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

/// <summary>
/// Stateless apart from the three public static fields at the end, which every caller shares.
/// </summary>
public static class BrushHelper {
    /// <summary>
    /// Returns null when data is neither a script table nor a string-keyed dictionary. Otherwise
    /// the list holds, in order, Type (only when needBrushType is set), Speed, Color1 and Color2.
    /// </summary>
    public static IList<object> ConvertBlinkBrushData(object data, bool needBrushType = true) {
        IScriptTable dicData;
        if (data is IScriptTable iscriptTable) {
            dicData = iscriptTable;
        }
        else if (data is IDictionary<string, object> dictionary) {
            dicData = NeoLuaHelper.Wrap(dictionary);
        }
        else {
            return null;
        }

        var ret = new List<object>();
        if (needBrushType) {
            // The Type entry keeps any Type stored in data and falls back to Blink only when the
            // key is absent.
            AddListProperty(PropertyNames.Type, PropertyNames.TypeInt, BrushTypes.Blink, dicData, ref ret);
        }
        // When data has no Speed key, the default here is 0, not the 2 that BrushItemDefaultValues
        // supplies. CreateBlinkContents therefore always writes Speed explicitly before calling
        // this method.
        AddListProperty(PropertyNames.Speed, PropertyNames.TypeInt, 0, dicData, ref ret);
        // A present color key becomes a Color entry whose default is the nested three-field color
        // list. An absent key becomes an entry whose default is an empty BrushValue, so the two
        // cases differ in the shape of Default.
        if (dicData.ContainsKey(PropertyNames.Color1)) {
            var color1Property = new Dictionary<string, object> {
                    { PropertyNames.Name, PropertyNames.Color1 },
                    { PropertyNames.Type, PropertyNames.TypeColor },
                    { PropertyNames.Default, ConvertColorData(dicData[PropertyNames.Color1]) }
                };
            ret.Add(color1Property);
        }
        else {
            AddListProperty(PropertyNames.Color1, PropertyNames.TypeColor, new BrushValue(), null, ref ret);
        }

        if (dicData.ContainsKey(PropertyNames.Color2)) {
            var color2Property = new Dictionary<string, object> {
                    { PropertyNames.Name, PropertyNames.Color2 },
                    { PropertyNames.Type, PropertyNames.TypeColor },
                    { PropertyNames.Default, ConvertColorData(dicData[PropertyNames.Color2]) }
                };
            ret.Add(color2Property);
        }
        else {
            AddListProperty(PropertyNames.Color2, PropertyNames.TypeColor, new BrushValue(), null, ref ret);
        }

        return ret;
    }

    /// <summary>
    /// Same shape as the blink conversion but with a single Color entry; the Type default is Solid.
    /// Returns null for unsupported input types.
    /// </summary>
    public static IList<object> ConvertBrushData(object data, bool needBrushType = true) {
        IScriptTable dicData;
        if (data is IScriptTable iscriptTable) {
            dicData = iscriptTable;
        }
        else if (data is IDictionary<string, object> dictionary) {
            dicData = NeoLuaHelper.Wrap(dictionary);
        }
        else {
            return null;
        }

        var ret = new List<object>();
        if (needBrushType) {
            AddListProperty(PropertyNames.Type, PropertyNames.TypeInt, BrushTypes.Solid, dicData, ref ret);
        }

        if (dicData.ContainsKey(PropertyNames.Color)) {
            var dic = new Dictionary<string, object> {
                    { PropertyNames.Name, PropertyNames.Color },
                    { PropertyNames.Type, PropertyNames.TypeColor },
                    { PropertyNames.Default, ConvertColorData(dicData[PropertyNames.Color]) }
                };
            ret.Add(dic);
        }
        else {
            AddListProperty(PropertyNames.Color, PropertyNames.TypeColor, new BrushValue(), null, ref ret);
        }

        return ret;
    }

    /// <summary>
    /// A null dictionary yields null. A dictionary without a Color key yields a one-entry list
    /// whose default is an empty BrushValue, not the three color fields.
    /// </summary>
    public static IList<object> ConvertColorData(IDictionary<string, object> data) {
        if (data == null) {
            return null;
        }

        var rawData = NeoLuaHelper.Wrap(data);
        if (rawData.ContainsKey(PropertyNames.Color)) {
            // When the key is present, the result is the ColorIndexEnabled/Value/Transparency list
            // built from the nested color entry.
            return ConvertColorData(rawData[PropertyNames.Color]);
        }

        var ret = new List<object>();
        AddListProperty(PropertyNames.Color, PropertyNames.TypeColor, new BrushValue(), null, ref ret);
        return ret;
    }

    /// <summary>
    /// Produces only a Type entry, defaulting to NoBrush, because a no-brush value carries no other
    /// settings.
    /// </summary>
    public static IList<object> ConvertNoBrushData(IDictionary<string, object> data) {
        if (data == null) {
            return null;
        }

        var rawData = NeoLuaHelper.Wrap(data);
        var ret = new List<object>();
        AddListProperty(PropertyNames.Type, PropertyNames.TypeInt, BrushTypes.NoBrush, rawData, ref ret);
        return ret;
    }

    /// <summary>
    /// Entries come out in this order: optional Type (default FillPattern), Pattern (default
    /// BrushValue.DefaultPattern), ForeColor, BackColor. Each color follows the same
    /// present-or-empty rule as the other conversions.
    /// </summary>
    public static IList<object> ConvertPatternBrushData(object data, bool needBrushType = true) {
        IScriptTable dicData;
        if (data is IScriptTable iscriptTable) {
            dicData = iscriptTable;
        }
        else if (data is IDictionary<string, object> dictionary) {
            dicData = NeoLuaHelper.Wrap(dictionary);
        }
        else {
            return null;
        }

        var ret = new List<object>();
        if (needBrushType) {
            AddListProperty(PropertyNames.Type, PropertyNames.TypeInt, BrushTypes.FillPattern, dicData, ref ret);
        }
        AddListProperty(PropertyNames.Pattern, PropertyNames.TypeInt, BrushValue.DefaultPattern, dicData, ref ret);
        if (dicData.ContainsKey(PropertyNames.ForeColor)) {
            var foreColorProperty = new Dictionary<string, object> {
                    { PropertyNames.Name, PropertyNames.ForeColor },
                    { PropertyNames.Type, PropertyNames.TypeColor },
                    { PropertyNames.Default, ConvertColorData(dicData[PropertyNames.ForeColor]) }
                };
            ret.Add(foreColorProperty);
        }
        else {
            AddListProperty(PropertyNames.ForeColor, PropertyNames.TypeColor, new BrushValue(), null, ref ret);
        }

        if (dicData.ContainsKey(PropertyNames.BackColor)) {
            var backColorProperty = new Dictionary<string, object> {
                    { PropertyNames.Name, PropertyNames.BackColor },
                    { PropertyNames.Type, PropertyNames.TypeColor },
                    { PropertyNames.Default, ConvertColorData(dicData[PropertyNames.BackColor]) }
                };
            ret.Add(backColorProperty);
        }
        else {
            AddListProperty(PropertyNames.BackColor, PropertyNames.TypeColor, new BrushValue(), null, ref ret);
        }

        return ret;
    }

    /// <summary>
    /// Appends a single ColorStops entry to list, creating a new list when none is given, and
    /// returns that list. When data has no ColorStops key, the entry still appears with an empty
    /// item list.
    /// </summary>
    public static IList<object> CovertColorStopsData(object data, List<object> list = null) {
        var rawData = GetWrapperData(data);
        if (rawData == null) {
            return null;
        }

        if (list == null) {
            list = new List<object>();
        }

        var colorStopList = new List<object>();
        if (rawData.ContainsKey(PropertyNames.ColorStops)) {
            // Each element of the stops collection is cast to IScriptTable, so any other element
            // type throws InvalidCastException.
            foreach (IScriptTable colorStopData in rawData[PropertyNames.ColorStops].ToList()) {
                var item = new List<object>();
                // Each stop becomes its own inner list of Offset then Color, and these inner lists
                // are the items of the struct list.
                AddListProperty(PropertyNames.Offset, PropertyNames.TypeInt, BrushValue.DefaultOffset, colorStopData, ref item);
                var dicColor = new Dictionary<string, object> {
                        { PropertyNames.Name, PropertyNames.Color },
                        { PropertyNames.Type, PropertyNames.TypeColor },
                        { PropertyNames.Default, ConvertColorData(colorStopData[PropertyNames.Color]) }
                    };
                item.Add(dicColor);
                colorStopList.Add(item);
            }
        }

        // Passing null as data makes the collected colorStopList the default unconditionally. The
        // struct-list type also gets the SubType List marker added inside AddListProperty.
        AddListProperty(PropertyNames.ColorStops, PropertyNames.TypeStructList, colorStopList, null, ref list);
        return list;
    }

    /// <summary>
    /// Builds a gradient description in this order: optional Type, Left, Top, Width, Height,
    /// IsLogicalMode, then the center pair (radial) or Angle (linear), then the four point
    /// coordinates and finally ColorStops.
    /// </summary>
    public static IList<object> CovertGradientBrushData(object data, bool isRadial, bool needBrushType = true) {
        var rawData = GetWrapperData(data);
        if (rawData == null) {
            return null;
        }

        var ret = new List<object>();
        if (needBrushType) {
            AddListProperty(PropertyNames.Type, PropertyNames.TypeInt,
                isRadial ? BrushTypes.RadialGradient : BrushTypes.LinearGradient,
                rawData, ref ret);
        }

        AddListProperty(PropertyNames.Left, PropertyNames.TypeInt, BrushValue.DefaultLeft, rawData, ref ret);
        AddListProperty(PropertyNames.Top, PropertyNames.TypeInt, BrushValue.DefaultTop, rawData, ref ret);
        AddListProperty(PropertyNames.Width, PropertyNames.TypeInt, BrushValue.DefaultWidth, rawData, ref ret);
        AddListProperty(PropertyNames.Height, PropertyNames.TypeInt, BrushValue.DefaultHeight, rawData, ref ret);
        AddListProperty(PropertyNames.IsLogicalMode, PropertyNames.TypeBool, BrushValue.DefaultIsLogicalMode, rawData, ref ret);

        // The center or angle is read manually rather than through AddListProperty because its
        // value is needed to compute default start and end points. AddListProperty then receives
        // null data so it records exactly the merged value.
        Tuple<Point, Point> points;
        if (isRadial) {
            var horizontalCenter = BrushValue.DefaultHorizontalCenter;
            var verticalCenter = BrushValue.DefaultVerticalCenter;
            if (rawData.ContainsKey(PropertyNames.HorizontalCenter)) {
                // The stored value is unboxed with an (int) cast, so it must be a boxed int.
                horizontalCenter = (int)rawData[PropertyNames.HorizontalCenter].ToValue();
            }

            if (rawData.ContainsKey(PropertyNames.VerticalCenter)) {
                verticalCenter = (int)rawData[PropertyNames.VerticalCenter].ToValue();
            }

            AddListProperty(PropertyNames.HorizontalCenter, PropertyNames.TypeInt, horizontalCenter, null, ref ret);
            AddListProperty(PropertyNames.VerticalCenter, PropertyNames.TypeInt, verticalCenter, null, ref ret);
            // Example: a center of (30, 70) gives start (30, 70) and end (100, 0). See
            // GetDefaultPoints.
            points = GetDefaultPoints(horizontalCenter, verticalCenter);
        }
        else {
            var angle = BrushValue.DefaultAngle;
            if (rawData.ContainsKey(PropertyNames.Angle)) {
                angle = (int)rawData[PropertyNames.Angle].ToValue();
            }

            AddListProperty(PropertyNames.Angle, PropertyNames.TypeInt, angle, null, ref ret);
            points = GetDefaultPoints(angle);
        }

        var start = points.Item1;
        var end = points.Item2;
        // The computed points are only defaults. Point coordinates already stored in rawData take
        // precedence, and the doubles are truncated toward zero by the int cast.
        AddListProperty(PropertyNames.StartPointX, PropertyNames.TypeInt, (int)start.X, rawData, ref ret);
        AddListProperty(PropertyNames.StartPointY, PropertyNames.TypeInt, (int)start.Y, rawData, ref ret);
        AddListProperty(PropertyNames.EndPointX, PropertyNames.TypeInt, (int)end.X, rawData, ref ret);
        AddListProperty(PropertyNames.EndPointY, PropertyNames.TypeInt, (int)end.Y, rawData, ref ret);
        // Re-wraps the original data and appends the ColorStops entry directly to ret. The
        // returned reference is the same list, so it is ignored.
        CovertColorStopsData(data, ret);
        return ret;
    }

    /// <summary>
    /// Builds a one-stop brush table and converts it through CovertColorStopsData. It then unwraps
    /// the struct value down to the first element of the ColorStops list, giving a standalone
    /// Struct property for a single stop with the given offset and color.
    /// </summary>
    public static IProperty CreateColorStopProperty(int offset, bool colorIndexEnabled, int value, int transparency) {
        var colorTable = NeoLuaHelper.CreateTable();
        colorTable.SetMemberValue(PropertyNames.ColorIndexEnabled, colorIndexEnabled);
        colorTable.SetMemberValue(PropertyNames.Value, value);
        colorTable.SetMemberValue(PropertyNames.Transparency, transparency);
        var colorStops = NeoLuaHelper.CreateTable();
        UpdateColorStopTable(offset, colorTable, colorStops);
        var brushData = NeoLuaHelper.CreateTable();
        brushData.SetMemberValue(PropertyNames.ColorStops, colorStops.GetWrappedTable());
        var colorStopsValueContainer = PropertyHelper.GetStructElementValue(CovertColorStopsData(brushData)) as IPropertyCollectionValue;
        // The collection's first child is the ColorStops entry, and its list holds exactly the one
        // stop added above.
        var listValue = colorStopsValueContainer.First().Value as ListValue;
        return new Property(string.Empty) {
            Type = "Struct",
            Value = listValue.First()
        };
    }

    /// <summary>
    /// Returns null for NoBrush and for any type value that matches no case. For gradients, the
    /// radial flag is derived from the type, so both gradient kinds share one builder.
    /// </summary>
    public static IPropertyCollectionValue CreateContents(int type, int currentType, BrushValue sourceValue, BrushValue defaultValue) {
        IPropertyCollectionValue contents = null;
        switch (type) {
            case BrushTypes.Solid:
                contents = CreateSolidContents(currentType, sourceValue, defaultValue);
                break;
            case BrushTypes.FillPattern:
                contents = CreatePatternContents(currentType, sourceValue, defaultValue);
                break;
            case BrushTypes.Blink:
                contents = CreateBlinkContents(currentType, sourceValue, defaultValue);
                break;
            case BrushTypes.RadialGradient:
            case BrushTypes.LinearGradient:
                contents = CreateGradientContents(currentType, sourceValue, defaultValue, type.Equals(BrushTypes.RadialGradient));
                break;
            case BrushTypes.NoBrush:
                break;
        }

        return contents;
    }

    /// <summary>
    /// An empty BrushValue, the same value the Convert methods use as the default for an absent
    /// color.
    /// </summary>
    public static BrushValue NoColor() {
        return new BrushValue();
    }

    /// <summary>
    /// Publishes a 0–100 range validation for HorizontalCenter and VerticalCenter when the value
    /// has them. It does nothing if either argument is null or no such child exists.
    /// </summary>
    public static void RegisterValidationRules(IPropertyObject obj, IPropertyCollectionValue value) {
        if (obj == null || value == null) {
            return;
        }
        var domainSvcLocator = DomainServiceLocator.Default;
        // The ?. only guards a missing locator. The publisher itself is dereferenced below
        // whenever a center property is found.
        var eventPublisher = domainSvcLocator?.Resolve<IEventPublisher>();
        // One rule dictionary is shared by both events, each wrapped in its own read-only view.
        var validationRule = new Dictionary<string, object> {
                { PropertyNames.Type, PropertyNames.TypeRange},
                { PropertyNames.Min, 0},
                { PropertyNames.Max, 100}
            };
        // SingleOrDefault throws if the collection holds more than one child with this name.
        var horientalCenterProp = value.Children.SingleOrDefault(x => x.Name == PropertyNames.HorizontalCenter);
        if (horientalCenterProp != null) {
            eventPublisher.Publish(new ValidationAddedEvent(obj, horientalCenterProp, new ReadOnlyDictionary<string, object>(validationRule)));
        }

        var verticalCenterProp = value.Children.SingleOrDefault(x => x.Name == PropertyNames.VerticalCenter);
        if (verticalCenterProp != null) {
            eventPublisher.Publish(new ValidationAddedEvent(obj, verticalCenterProp, new ReadOnlyDictionary<string, object>(validationRule)));
        }
    }

    /// <summary>
    /// A null brush or a null ForeBrush gives a default ColorElement. Otherwise ForeBrush must be a
    /// SolidColorBrush, or the cast throws.
    /// </summary>
    public static ColorElement ToColorElement(this BrushValue brushValue, int? alpha = null) {
        if (brushValue?.ForeBrush == null) {
            return new ColorElement();
        }

        var color = ((SolidColorBrush)brushValue.ForeBrush).Color;
        if (alpha != null) {
            // Only the alpha channel is replaced; the RGB components stay the same. Passing 255
            // makes the color fully opaque.
            color = Color.FromArgb((byte)alpha.Value, color.R, color.G, color.B);
        }

        // For indexed colors, the element also carries brushValue.Value and has UseColorId set, so
        // consumers can use the index rather than the resolved color.
        return brushValue.IsColorIndex ? new ColorElement(color, brushValue.Value) { UseColorId = true } : new ColorElement(color);
    }

    public static ColorElement ToColorElementWithoutTransparency(BrushValue brushValue) {
        // Forces alpha to 255, discarding any transparency in the brush.
        return ToColorElement(brushValue, 255);
    }

    /// <summary>
    /// Appends one property description with Name, Type, optional SubType, and Default. The default
    /// is the value stored in data under propertyname when present, else defaultvalue. A null data
    /// always uses defaultvalue, which callers rely on when they have already merged the value
    /// themselves.
    /// </summary>
    private static void AddListProperty<T>(string propertyname, string propertytype, T defaultvalue,
        IScriptTable data, ref List<object> list) {
        var dic = new Dictionary<string, object > {
                {PropertyNames.Name , propertyname},
                {PropertyNames.Type , propertytype}
            };
        // Struct lists are tagged with SubType List so the consumer knows the default is a list of
        // struct items.
        if (propertytype.Equals(PropertyNames.TypeStructList)) {
            dic.Add(PropertyNames.SubType, PropertyNames.List);
        }

        if (data != null && data.ContainsKey(propertyname)) {
            // The stored value is converted with ToValue, so its runtime type comes from the
            // script table rather than from T.
            dic.Add(PropertyNames.Default, data[propertyname].ToValue());
        }
        else {
            dic.Add(PropertyNames.Default, defaultvalue);
        }

        list.Add(dic);
    }

    /// <summary>
    /// Every color, wherever it appears, is described by these three fields in this order. Missing
    /// fields take the BrushValue defaults.
    /// </summary>
    private static IList<object> ConvertColorData(IScriptTable data) {
        var ret = new List<object>();
        AddListProperty(PropertyNames.ColorIndexEnabled, PropertyNames.TypeBool, BrushValue.DefaultColorIndexEnabled, data, ref ret);
        AddListProperty(PropertyNames.Value, PropertyNames.TypeInt, BrushValue.DefaultValue, data, ref ret);
        AddListProperty(PropertyNames.Transparency, PropertyNames.TypeInt, BrushValue.DefaultTransparency, data, ref ret);
        return ret;
    }

    /// <summary>
    /// Speed always comes from BrushItemDefaultValues, so a converted brush starts at speed 2
    /// rather than keeping any source speed.
    /// </summary>
    private static IPropertyCollectionValue CreateBlinkContents(int currentType, BrushValue sourceValue, BrushValue defaultValue) {
        var brushData = NeoLuaHelper.CreateTable();
        brushData.SetMemberValue(PropertyNames.Speed, (int)BrushItemDefaultValues[PropertyNames.Speed]);

        // Color1 and Color2 are taken from the current brush's first and second colors, with the
        // default brush and then the Color1/Color2 dictionaries as fallbacks.
        var firstColorProp = GetFirstAndSecondColorProperty(currentType, sourceValue, defaultValue, out var secondColorProp);
        var dic = BrushItemDefaultValues[PropertyNames.Color1] as IDictionary<string, object>;
        var colorTable = CreateColorTalbe(firstColorProp, (bool)dic[PropertyNames.ColorIndexEnabled], (int)dic[PropertyNames.Value], (int)dic[PropertyNames.Transparency]);
        brushData.SetMemberValue(PropertyNames.Color1, colorTable.GetWrappedTable());

        dic = BrushItemDefaultValues[PropertyNames.Color2] as IDictionary<string, object>;
        colorTable = CreateColorTalbe(secondColorProp, (bool)dic[PropertyNames.ColorIndexEnabled], (int)dic[PropertyNames.Value], (int)dic[PropertyNames.Transparency]);
        brushData.SetMemberValue(PropertyNames.Color2, colorTable.GetWrappedTable());

        // needBrushType is false because the caller owns the Type property; only the contents are
        // rebuilt.
        return PropertyHelper.GetStructElementValue(ConvertBlinkBrushData(brushData, false)) as IPropertyCollectionValue;
    }

    /// <summary>
    /// The source must have ColorIndexEnabled, Value and Transparency children, or First throws.
    /// The table receives clones of their values rather than the source's value objects.
    /// </summary>
    private static IScriptTable CreateColorTable(IProperty source) {
        var colorTable = NeoLuaHelper.CreateTable();
        var colorIndexEnabled =
            source.Children.First(x => x.Name.Equals(PropertyNames.ColorIndexEnabled));
        var value = source.Children.First(x => x.Name.Equals(PropertyNames.Value));
        var transparency = source.Children.First(x =>
            x.Name.Equals(PropertyNames.Transparency));
        colorTable.SetMemberValue(PropertyNames.ColorIndexEnabled, colorIndexEnabled.Value.Clone());
        colorTable.SetMemberValue(PropertyNames.Value, value.Value.Clone());
        colorTable.SetMemberValue(PropertyNames.Transparency, transparency.Value.Clone());
        return colorTable;
    }

    /// <summary>
    /// A null source produces a table filled from the three fallback arguments; otherwise the
    /// source is copied through CreateColorTable.
    /// </summary>
    private static IScriptTable CreateColorTalbe(IProperty source, bool altanativeEnabled, int altanativeValue, int altanativeTransparency) {
        IScriptTable colorTable = null;
        if (source != null) {
            colorTable = CreateColorTable(source);
        }
        else {
            colorTable = NeoLuaHelper.CreateTable();
            colorTable.SetMemberValue(PropertyNames.ColorIndexEnabled, altanativeEnabled);
            colorTable.SetMemberValue(PropertyNames.Value, altanativeValue);
            colorTable.SetMemberValue(PropertyNames.Transparency, altanativeTransparency);
        }

        return colorTable;
    }

    /// <summary>
    /// When the source is already a gradient of either kind, all its color stops are copied in
    /// order with their offsets. Otherwise two stops are built from the current brush's first and
    /// second colors. Center or angle always resets to the BrushItemDefaultValues entries.
    /// </summary>
    private static IPropertyCollectionValue CreateGradientContents(int currentType, BrushValue sourceValue, BrushValue defaultValue, bool isRadial) {
        var colorStops = NeoLuaHelper.CreateTable();
        // True only when the source brush is a radial or linear gradient; in that case the stops
        // are carried over.
        var noColorStop = (sourceValue != null && (sourceValue.Type.Equals(BrushTypes.RadialGradient) || sourceValue.Type.Equals(BrushTypes.LinearGradient)));
        // The ColorStops property is cloned before it is read, so the source brush's stop values
        // are not shared.
        var colorStopProp = (noColorStop ? sourceValue.Children.FirstOrDefault(p => p.Name.Equals(PropertyNames.ColorStops)) : null)?.Clone();
        if (colorStopProp?.Value is IListProperty list) {
            foreach (var pcv in list) {
                var pv = (IPropertyValue)pcv;
                var colorTable = CreateColorTable(pv.Children.First(p => p.Name.Equals(PropertyNames.Color)));
                // Each offset comes from the Offset child's IValueContainer.Data and must unbox to
                // int.
                UpdateColorStopTable((int)((IValueContainer)pv.Children.First(p => p.Name.Equals(PropertyNames.Offset)).Value).Data, colorTable, colorStops);
            }
        }
        else {
            var firstColorProp = GetFirstAndSecondColorProperty(currentType, sourceValue, defaultValue, out var secondColorProp);
            // Relies on the ColorStops default being a List of dictionaries. The first dictionary
            // gives the starting stop and the last gives the ending stop at offset 10000.
            var colorStopList = ((List<object>)BrushItemDefaultValues[PropertyNames.ColorStops]);
            var firstColorStop = colorStopList.OfType<IDictionary<string, object>>().First();
            var dic = (IDictionary<string, object>)firstColorStop[PropertyNames.Color];
            var colorTable = CreateColorTalbe(firstColorProp, (bool)dic[PropertyNames.ColorIndexEnabled], (int)dic[PropertyNames.Value], (int)dic[PropertyNames.Transparency]);
            // Stops are appended in call order, so the first color lands at the default offset and
            // the second at 10000.
            UpdateColorStopTable((int)firstColorStop[PropertyNames.Offset], colorTable, colorStops);
            var lastColorStop = colorStopList.OfType<IDictionary<string, object>>().Last();
            dic = (IDictionary<string, object>)lastColorStop[PropertyNames.Color];
            colorTable = CreateColorTalbe(secondColorProp, (bool)dic[PropertyNames.ColorIndexEnabled], (int)dic[PropertyNames.Value], (int)dic[PropertyNames.Transparency]);
            UpdateColorStopTable((int)lastColorStop[PropertyNames.Offset], colorTable, colorStops);
        }

        var gradientData = NeoLuaHelper.CreateTable();
        if (isRadial) {
            // Example: the defaults 50 and 50 yield start (50, 50) and end (100, 100) in
            // CovertGradientBrushData.
            gradientData.SetMemberValue(PropertyNames.HorizontalCenter, (int)BrushItemDefaultValues[PropertyNames.HorizontalCenter]);
            gradientData.SetMemberValue(PropertyNames.VerticalCenter, (int)BrushItemDefaultValues[PropertyNames.VerticalCenter]);
        }
        else {
            gradientData.SetMemberValue(PropertyNames.Angle, (int)BrushItemDefaultValues[PropertyNames.Angle]);
        }

        gradientData.SetMemberValue(PropertyNames.ColorStops, colorStops.GetWrappedTable());
        // Left, Top, Width, Height, IsLogicalMode and the point coordinates are absent from
        // gradientData, so they take the BrushValue defaults and computed points.
        return PropertyHelper.GetStructElementValue(CovertGradientBrushData(gradientData, isRadial, false)) as IPropertyCollectionValue;
    }

    /// <summary>
    /// Pattern resets to BrushValue.DefaultPattern. ForeColor and BackColor come from the current
    /// brush's first and second colors, with the default brush and the ForeColor/BackColor
    /// dictionaries as fallbacks.
    /// </summary>
    private static IPropertyCollectionValue CreatePatternContents(int currentType, BrushValue sourceValue, BrushValue defaultValue) {
        var brushData = NeoLuaHelper.CreateTable();
        brushData.SetMemberValue(PropertyNames.Pattern, BrushValue.DefaultPattern);
        var firstColorProp = GetFirstAndSecondColorProperty(currentType, sourceValue, defaultValue, out var secondColorProp);
        var dic = (IDictionary<string, object>)BrushItemDefaultValues[PropertyNames.ForeColor];
        var colorTable = CreateColorTalbe(firstColorProp, (bool)dic[PropertyNames.ColorIndexEnabled], (int)dic[PropertyNames.Value], (int)dic[PropertyNames.Transparency]);
        brushData.SetMemberValue(PropertyNames.ForeColor, colorTable.GetWrappedTable());

        dic = (IDictionary<string, object>)BrushItemDefaultValues[PropertyNames.BackColor];
        colorTable = CreateColorTalbe(secondColorProp, (bool)dic[PropertyNames.ColorIndexEnabled], (int)dic[PropertyNames.Value], (int)dic[PropertyNames.Transparency]);
        brushData.SetMemberValue(PropertyNames.BackColor, colorTable.GetWrappedTable());

        return PropertyHelper.GetStructElementValue(ConvertPatternBrushData(brushData, false)) as IPropertyCollectionValue;
    }

    /// <summary>
    /// Only the first color of the current brush is kept. For example, a pattern contributes its
    /// ForeColor, a blink brush its Color1, and a gradient its first stop's color.
    /// </summary>
    private static IPropertyCollectionValue CreateSolidContents(int currentType, BrushValue sourceValue, BrushValue defaultValue) {
        var sourceColorProps = GetColorProperty(currentType, sourceValue);
        var defaultColorProps = GetColorProperty(currentType, defaultValue);
        var colorProp = sourceColorProps.Item1;
        colorProp ??= defaultColorProps.Item1;
        var brushData = NeoLuaHelper.CreateTable();
        // If neither brush supplies a color, the fallback is an indexed color with
        // DefaultSolidColorValue and transparency 0.
        var colorData = CreateColorTalbe(colorProp, true, BrushValue.DefaultSolidColorValue, 0);
        brushData.SetMemberValue(PropertyNames.Color, colorData.GetWrappedTable());

        return PropertyHelper.GetStructElementValue(ConvertBrushData(brushData, false)) as IPropertyCollectionValue;
    }

    /// <summary>
    /// Picks the first and second color properties for the given brush type. Either slot may be
    /// null. For any type matching a case, brushValue must be non-null because its Children are
    /// read directly. Types with no case return two nulls.
    /// </summary>
    private static Tuple<IProperty, IProperty> GetColorProperty(int currentType, BrushValue brushValue) {
        IProperty colorProp = null;
        IProperty extraColorProp = null;
        switch (currentType) {
            case BrushTypes.Solid:
                colorProp = brushValue.Children.FirstOrDefault(x => x.Name.Equals(PropertyNames.Color));
                break;
            case BrushTypes.FillPattern:
                colorProp = brushValue.Children.FirstOrDefault(x => x.Name.Equals(PropertyNames.ForeColor));
                extraColorProp = brushValue.Children.FirstOrDefault(x => x.Name.Equals(PropertyNames.BackColor));
                break;
            case BrushTypes.Blink:
                colorProp = brushValue.Children.FirstOrDefault(x => x.Name.Equals(PropertyNames.Color1));
                extraColorProp = brushValue.Children.FirstOrDefault(x => x.Name.Equals(PropertyNames.Color2));
                break;
            case BrushTypes.LinearGradient:
            case BrushTypes.RadialGradient:
                // For gradients, the colors are those of the first and second stops, not the last.
                // An empty list gives two nulls, and a single stop fills only the first slot.
                var colorStopPV = brushValue.Children.FirstOrDefault(x => x.Name.Equals(PropertyNames.ColorStops))?.Value as IListProperty;
                if (colorStopPV != null) {
                    if (colorStopPV.Count > 0) {
                        colorProp = colorStopPV.First().Children.First(x => x.Name.Equals(PropertyNames.Color));
                    }

                    if (colorStopPV.Count > 1) {
                        extraColorProp = colorStopPV.Skip(1).First().Children.First(x => x.Name.Equals(PropertyNames.Color));
                    }
                }

                break;
        }

        return new Tuple<IProperty, IProperty>(colorProp, extraColorProp);
    }

    /// <summary>
    /// The center becomes the start point, and the end goes to the far corner of a 0–100 box on
    /// each axis. Example: center (70, 20) gives end (0, 100). A coordinate of exactly 50 counts as
    /// not greater, so it maps to 100.
    /// </summary>
    private static Tuple<Point, Point> GetDefaultPoints(int horizontalCenter, int verticalCenter) {
        var center = new Point(horizontalCenter, verticalCenter);
        var end = new Point(center.X > 50 ? 0 : 100, center.Y > 50 ? 0 : 100);
        return new Tuple<Point, Point>(center, end);
    }

    /// <summary>
    /// The int angle is widened to double, and the start and end points come from
    /// GradientHelper.AngleToStartEndPoint.
    /// </summary>
    private static Tuple<Point, Point> GetDefaultPoints(double angle) {
        GradientHelper.AngleToStartEndPoint(angle, out var start, out var end);
        return new Tuple<Point, Point>(start, end);
    }

    /// <summary>
    /// Each slot falls back independently: the source's color is used when present, else the
    /// default brush's. For example, switching from Solid to Blink takes the source Color for the
    /// first slot and the default brush's second color for the second slot.
    /// </summary>
    private static IProperty GetFirstAndSecondColorProperty(int currentType, BrushValue sourceValue, BrushValue defaultValue,
        out IProperty secondColorProp) {
        var colorProp = GetColorProperty(currentType, sourceValue);
        var extraColorProps = GetColorProperty(currentType, defaultValue);
        var firstColorProp = colorProp.Item1;
        var defaultFirstColorProp = extraColorProps.Item1;
        firstColorProp ??= defaultFirstColorProp;
        secondColorProp = colorProp.Item2 ?? extraColorProps.Item2;
        return firstColorProp;
    }

    /// <summary>
    /// Applies the same input rule the public Convert methods use inline: script tables pass
    /// through, string-keyed dictionaries are wrapped, and anything else gives null.
    /// </summary>
    private static IScriptTable GetWrapperData(object data) {
        IScriptTable dicData;
        if (data is IScriptTable iscriptTable) {
            dicData = iscriptTable;
        }
        else if (data is IDictionary<string, object> dictionary) {
            dicData = NeoLuaHelper.Wrap(dictionary);
        }
        else {
            return null;
        }

        return dicData;
    }

    /// <summary>
    /// Appends one stop table holding Color and Offset to the stops array. Stops therefore appear
    /// in the order of the calls.
    /// </summary>
    private static void UpdateColorStopTable(int offset, IScriptTable colorTable, IScriptTable colorStopsTable) {
        var colorStopTable = NeoLuaHelper.CreateTable();
        colorStopTable.SetMemberValue(PropertyNames.Color, colorTable.GetWrappedTable());
        colorStopTable.SetMemberValue(PropertyNames.Offset, offset);
        colorStopsTable.AddArrayItem(colorStopTable.GetWrappedTable());
    }

    /// <summary>
    /// Shared fallback values for rebuilding brush contents. The Create* methods cast these entries
    /// directly: Speed, Angle and the centers as int, each color as a dictionary of bool/int/int,
    /// and ColorStops as a List of dictionaries. Changing any entry's type or shape breaks those
    /// casts. The field is public and writable, so edits affect every caller.
    /// </summary>
    public static IDictionary<string, object> BrushItemDefaultValues = new Dictionary<string, object> {
        { PropertyNames.Color, new Dictionary<string, object>{
                    { PropertyNames.ColorIndexEnabled, BrushValue.DefaultColorIndexEnabled },
                    { PropertyNames.Value, BrushValue.DefaultSolidColorValue },
                    { PropertyNames.Transparency, BrushValue.DefaultTransparency }
                } },
        { PropertyNames.Pattern, 0 },
        { PropertyNames.ForeColor, new Dictionary<string, object>{
                    { PropertyNames.ColorIndexEnabled, BrushValue.DefaultColorIndexEnabled },
                    { PropertyNames.Value, BrushValue.DefaultSolidColorValue },
                    { PropertyNames.Transparency, BrushValue.DefaultTransparency }
                } },
        { PropertyNames.BackColor, new Dictionary<string, object>{
                    { PropertyNames.ColorIndexEnabled, BrushValue.DefaultColorIndexEnabled },
                    { PropertyNames.Value, 1 },
                    { PropertyNames.Transparency, BrushValue.DefaultTransparency }
                } },
        { PropertyNames.Speed, 2 },
        { PropertyNames.Color1, new Dictionary<string, object>{
                    { PropertyNames.ColorIndexEnabled, BrushValue.DefaultColorIndexEnabled },
                    { PropertyNames.Value, BrushValue.DefaultSolidColorValue },
                    { PropertyNames.Transparency, BrushValue.DefaultTransparency }
                } },
        { PropertyNames.Color2, new Dictionary<string, object>{
                    { PropertyNames.ColorIndexEnabled, BrushValue.DefaultColorIndexEnabled },
                    { PropertyNames.Value, 1 },
                    { PropertyNames.Transparency, BrushValue.DefaultTransparency }
                } },
        { PropertyNames.Angle, 180 },
        { PropertyNames.HorizontalCenter, 50 },
        { PropertyNames.VerticalCenter, 50 },
        { PropertyNames.ColorStops, new List<object> {new Dictionary<string,object>
            {
                { PropertyNames.Offset, BrushValue.DefaultOffset }, {PropertyNames.Color, new Dictionary<string, object> {
                    { PropertyNames.ColorIndexEnabled, BrushValue.DefaultColorIndexEnabled },
                    { PropertyNames.Value, BrushValue.DefaultSolidColorValue },
                    { PropertyNames.Transparency, BrushValue.DefaultTransparency }
                }} },
            new Dictionary<string,object> {
                    { PropertyNames.Offset, 10000 }, { PropertyNames.Color, new Dictionary<string, object> {
                        { PropertyNames.ColorIndexEnabled, BrushValue.DefaultColorIndexEnabled },
                        { PropertyNames.Value, 1 },
                        { PropertyNames.Transparency, BrushValue.DefaultTransparency } } }
                }
        } }
    };

    /// <summary>
    /// Six entries, one per brush type, each using the same text for both display arguments.
    /// </summary>
    public static IEnumerable<IEnumValueItem> BrushTypeItems = new List<IEnumValueItem> {
        new EnumValueItem(BrushTypes.NoBrush, PropertyEnumeratorValueText.BrushTypeNone, PropertyEnumeratorValueText.BrushTypeNone),
        new EnumValueItem(BrushTypes.Solid, PropertyEnumeratorValueText.BrushTypeSolid, PropertyEnumeratorValueText.BrushTypeSolid),
        new EnumValueItem(BrushTypes.FillPattern, PropertyEnumeratorValueText.BrushTypePattern, PropertyEnumeratorValueText.BrushTypePattern),
        new EnumValueItem(BrushTypes.LinearGradient, PropertyEnumeratorValueText.BrushTypeLinearGradient, PropertyEnumeratorValueText.BrushTypeLinearGradient),
        new EnumValueItem(BrushTypes.RadialGradient, PropertyEnumeratorValueText.BrushTypeRadialGradient, PropertyEnumeratorValueText.BrushTypeRadialGradient),
        new EnumValueItem(BrushTypes.Blink, PropertyEnumeratorValueText.BrushTypeBlink, PropertyEnumeratorValueText.BrushTypeBlink)
    };

    /// <summary>
    /// Five blink speed choices, listed from high to low.
    /// </summary>
    public static IEnumerable<IEnumValueItem> SpeedItems = new List<IEnumValueItem> {
        new EnumValueItem(PropertyEnumeratorValue.BlinkSpeedHigh, PropertyEnumeratorValueText.BlinkSpeedHigh, PropertyEnumeratorValueText.BlinkSpeedHigh),
        new EnumValueItem(PropertyEnumeratorValue.BlinkSpeedHighMiddle, PropertyEnumeratorValueText.BlinkSpeedHighMiddle, PropertyEnumeratorValueText.BlinkSpeedHighMiddle),
        new EnumValueItem(PropertyEnumeratorValue.BlinkSpeedMiddle, PropertyEnumeratorValueText.BlinkSpeedMiddle, PropertyEnumeratorValueText.BlinkSpeedMiddle),
        new EnumValueItem(PropertyEnumeratorValue.BlinkSpeedMiddleLow, PropertyEnumeratorValueText.BlinkSpeedMiddleLow, PropertyEnumeratorValueText.BlinkSpeedMiddleLow),
        new EnumValueItem(PropertyEnumeratorValue.BlinkSpeedLow, PropertyEnumeratorValueText.BlinkSpeedLow, PropertyEnumeratorValueText.BlinkSpeedLow),
    };
}
