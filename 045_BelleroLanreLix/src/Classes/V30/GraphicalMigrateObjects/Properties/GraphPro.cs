/*
 * Maps single properties of a trend graph control to named, typed dictionaries, mostly with one
 * MigrateProperty call that also renames some of them. TrendScales walks every TrendScale node and
 * hands each to TrendScale. TrendScale collects the data source, dock, enable flag and ScaleLabel
 * number formatting into one list. It then flattens the value lists of ScaleAttribute and
 * LabelAttribute into that same list. TimeScale reuses TrendScale for the time axis and adds
 * "Name" and "Type" to its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
  class ScaleAttribute : BaseProperty, IMigrateProperty
  {
    public ScaleAttribute(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // The element name is read before AssignNavigator is called, so the "Scale" check below
      // tests the node that was passed in.
      var scalePropertyName = PropertyNavigator.Name;

      if (!AssignNavigator("{Scale}/ScaleAttribute"))
      {
        return null;
      }
      var scaleAttribute = new List<object>();

      if (scalePropertyName == "Scale")
      {
        int scaleType = Extensions.GetIntValueFromProperty(PropertyNavigator, "ScaleType");
        // ScaleType 1 gives "AxisPositionVtype", 2 gives "AxisPosition", and any other value, 0
        // included, gives "AxisPositionHtype".
        var axisAlignment = scaleType == 1 ? "AxisPositionVtype" : (scaleType == 2 ? "AxisPosition" : "AxisPositionHtype");
        scaleAttribute.AddIfNotNull(MigrateProperty("{AxisAlignment}", axisAlignment, PropertyValueType.Enum));
        
        // Only ScaleType 0 also gets an explicit "Type" enum entry of 0.
        if (scaleType == 0)
        {
          scaleAttribute.AddIfNotNull(Utility.GetDictionary("Type", PropertyValueType.Enum, 0));
        }
      }

      // These attributes are migrated whatever the node's name; only the alignment and type above
      // depend on it being "Scale".
      scaleAttribute.AddIfNotNull(MigrateProperty("{ShowAxis}", "ShowAxis", PropertyValueType.Bool));
      scaleAttribute.AddIfNotNull(MigrateProperty("{MajorDivisions}", "MajorDivisions", PropertyValueType.Int));
      scaleAttribute.AddIfNotNull(MigrateProperty("{MinorDivisions}", "MinorDivisions", PropertyValueType.Int));
      scaleAttribute.AddIfNotNull(MigrateProperty("{MajorLength}", "MajorLength", PropertyValueType.Int));
      scaleAttribute.AddIfNotNull(MigrateProperty("{MinorLength}", "MinorLength", PropertyValueType.Int));
      scaleAttribute.AddIfNotNull(MigrateProperty("{HideStartIndicator}", "HideStartIndicator", PropertyValueType.Bool));
      scaleAttribute.AddIfNotNull(MigrateProperty("{HideEndIndicator}", "HideEndIndicator", PropertyValueType.Bool));


      return Utility.GetDictionary("ScaleAttribute", PropertyValueType.Struct, scaleAttribute);
    }
  }

  class TrendDataScaleDock : BaseProperty, IMigrateProperty
  {
    public TrendDataScaleDock(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      DockLocation dock;
      // The return value of TryParse is ignored; if the Dock text does not parse, dock keeps the
      // enum's default, value 0. Numeric text parses too.
      Enum.TryParse(PropertyNavigator.SelectSingleNode("Property[@ID='Dock']").Value, out dock);
      // The dock is stored as the enum's integer, not its name.
      return Utility.GetDictionary("Position", PropertyValueType.Enum, (int)dock);
    }
  }

  class GridEnabled : BaseProperty, IMigrateProperty
  {
    public GridEnabled(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // The source property "GridEnabled" is written out as "DataGridEnabled".
      return MigrateProperty(Utility.CreatePropertyQuery("GridEnabled"), "DataGridEnabled", PropertyValueType.Bool);
    }
  }

  class ScaleEnabled : BaseProperty, IMigrateProperty
  {
    public ScaleEnabled(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("ScaleEnabled"), "DataScaleEnabled", PropertyValueType.Bool);
    }
  }

  class ShowAxis : BaseProperty, IMigrateProperty
  {
    public ShowAxis(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("ShowAxis"), "ShowAxis", PropertyValueType.Bool);
    }
  }

  class ChannelNameEnabled : BaseProperty, IMigrateProperty
  {
    public ChannelNameEnabled(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("ChannelNameEnabled"), "ChannelNameEnabled", PropertyValueType.Bool);
    }
  }

  class TimeScale : BaseProperty, IMigrateProperty
  {
    public TimeScale(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // Reads the TrendScale element nested under the TimeScale property.
      var trendScaleNavigator = PropertyNavigator.SelectSingleNode("Property[@ID='TimeScale']/TrendScale");
      
      var migratedTrendScale = new TrendScale(trendScaleNavigator).Migrate();
      migratedTrendScale["Name"] = "TimeScale";
      // TrendScale returns a dictionary holding only "Value", so the name and the type are both
      // added here.
      migratedTrendScale["Type"] = "Struct";

      return migratedTrendScale;
    }
  }

  class TrendScale : BaseProperty, IMigrateProperty
  {
    public TrendScale(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // All scale settings go into one flat list, in the order they are added below.
      var trendScalePropertyList = new List<object>();

      trendScalePropertyList.AddIfNotNull(MigrateScaleDataSource(PropertyNavigator));
      trendScalePropertyList.AddIfNotNull(new TrendDataScaleDock(PropertyNavigator).Migrate());
      trendScalePropertyList.AddIfNotNull(new ScaleEnabled(PropertyNavigator).Migrate());
      // The same ScaleLabel node is looked up for each of the four formatting properties, so every
      // one of them reads the same label settings.
      trendScalePropertyList.AddIfNotNull(new ZeroSuppress(PropertyNavigator.SelectNode("{ScaleLabel}/ScaleLabel")).Migrate());
      trendScalePropertyList.AddIfNotNull(new IntegerDigits(PropertyNavigator.SelectNode("{ScaleLabel}/ScaleLabel")).Migrate());
      trendScalePropertyList.AddIfNotNull(new FloatDigits(PropertyNavigator.SelectNode("{ScaleLabel}/ScaleLabel")).Migrate());
      trendScalePropertyList.AddIfNotNull(new DigitGrouping(PropertyNavigator.SelectNode("{ScaleLabel}/ScaleLabel")).Migrate());
      // The ScaleLabel flag is added only for nodes named "Scale". It is true when a ScaleLabel
      // node exists and false when it does not.
      if (PropertyNavigator != null && PropertyNavigator.Name == "Scale")
      {
        var scaleLabelNavigator = PropertyNavigator.SelectNode("{ScaleLabel}/ScaleLabel");
	      trendScalePropertyList.AddIfNotNull(Utility.GetDictionary("ScaleLabel", PropertyValueType.Bool, scaleLabelNavigator != null));
      }

	    // ScaleAttribute and LabelAttribute results are unwrapped: their "Value" lists are
	    // appended directly, so their entries sit beside the others instead of nesting as separate
	    // structs.
	    var migratedScaleAttribute = new ScaleAttribute(PropertyNavigator).Migrate();
      if (migratedScaleAttribute != null)
      {
        trendScalePropertyList.AddRange(migratedScaleAttribute["Value"] as List<object>);
      }

      var migratedLabelAttribute = new LabelAttribute(PropertyNavigator).Migrate();
      if (migratedLabelAttribute != null)
      {
        trendScalePropertyList.AddRange(migratedLabelAttribute["Value"] as List<object>);
      }

      // The result has no name or type; callers such as TimeScale add them, and TrendScales stores
      // it as one list element.
      return new Dictionary<string, object> { { "Value", trendScalePropertyList } };
    }

    private IDictionary<string, object> MigrateScaleDataSource(XPathNavigator scaleNavigator)
    {
      // DataSource is read relative to the navigator passed in, here the scale's own node.
      return MigrateProperty(scaleNavigator, "Property[@ID='DataSource']", "DataSource", PropertyValueType.Int);
    }
  }

  class TrendScales : BaseProperty, IMigrateProperty
  {
    public TrendScales(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // The path is relative, so the navigator must be the parent of the TrendScales element.
      var trendScales = PropertyNavigator.Select("TrendScales/TrendScale");
      var migratedTrendScales = new List<object>();

      // Scales are migrated in document order, which sets their order in the output list.
      foreach (XPathNavigator trendScaleNavigator in trendScales)
      {
        migratedTrendScales.AddIfNotNull(new TrendScale(trendScaleNavigator).Migrate());
      }

      // This runs even when no TrendScale matches, so the result is an empty list rather than
      // null.
      return Utility.GetDictionary("TrendScales", PropertyValueType.StructList, PropertyValueType.List, migratedTrendScales);
    }
  }

  class CursorDateTime : BaseProperty, IMigrateProperty
  {
    public CursorDateTime(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // The path is written out in full because DateTime lies inside the Cursor property's struct
      // and not at the top level.
      return MigrateProperty("Property[@ID='Cursor']/Cursor/Property[@ID='DateTime']", "CursorDateTime", PropertyValueType.DateTime);
    }
  }

  class Unit : BaseProperty, IMigrateProperty
  {
    public Unit(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("Unit"), "Unit", PropertyValueType.Enum);
    }
  }

  class TimeScaleEnabled : BaseProperty, IMigrateProperty
  {
    public TimeScaleEnabled(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("TimeScaleEnabled"), "TimeScaleEnabled", PropertyValueType.Bool);
    }
  }

  class TimeLabelEnabled : BaseProperty, IMigrateProperty
  {
    public TimeLabelEnabled(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("TimeLabelEnabled"), "TimeLabelEnabled", PropertyValueType.Bool);
    }
  }

  class TimeGridEnabled : BaseProperty, IMigrateProperty
  {
    public TimeGridEnabled(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("TimeGridEnabled"), "TimeGridEnabled", PropertyValueType.Bool);
    }
  }

  class Time : BaseProperty, IMigrateProperty
  {
    public Time(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // The source property "Time" is written out as "TimeRange".
      return MigrateProperty(Utility.CreatePropertyQuery("Time"), "TimeRange", PropertyValueType.Int);
    }
  }

  class ScrollPercentage : BaseProperty, IMigrateProperty
  {
    public ScrollPercentage(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // "ScrollPercentage" becomes "PlotPositionAfterScroll" and keeps its integer value.
      return MigrateProperty(Utility.CreatePropertyQuery("ScrollPercentage"), "PlotPositionAfterScroll", PropertyValueType.Int);
    }
  }

  class GroupName : BaseProperty, IMigrateProperty
  {
    public GroupName(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("GroupName"), "GroupName", PropertyValueType.String);
    }
  }

  class GraphType : BaseProperty, IMigrateProperty
  {
    public GraphType(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("GraphType"), "GraphType", PropertyValueType.Int);
    }
  }

  class DrawOnlyChannels : BaseProperty, IMigrateProperty
  {
    public DrawOnlyChannels(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      // "DrawOnlyChannels" becomes "DisplayOnlyChannels".
      return MigrateProperty(Utility.CreatePropertyQuery("DrawOnlyChannels"), "DisplayOnlyChannels", PropertyValueType.Bool);
    }
  }

  class DisplayMode : BaseProperty, IMigrateProperty
  {
    public DisplayMode(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("DisplayMode"), "DisplayMode", PropertyValueType.Enum);
    }
  }

  class CursorEnabled : BaseProperty, IMigrateProperty
  {
    public CursorEnabled(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      return MigrateProperty(Utility.CreatePropertyQuery("CursorEnabled"), "CursorEnabled", PropertyValueType.Bool);
    }
  }
}
