/*
 * Migrates a trend graph's data-scale settings in two layouts: the full scale set read from the
 * "DataScales" property and the divided one read from "DataScalesDivide". DataScalesFull and
 * DataScalesDivide pass the property node to TrendScales for the per-scale list and then rename
 * the result. The two Common classes instead go to that property's TrendScales child and build one
 * struct of shared flags, mostly read from its first TrendScale. Each class returns null when its
 * property node is absent.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
  class DataScalesDivide : BaseProperty, IMigrateProperty
  {
    public DataScalesDivide(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      var dataScalesDivideNavigator = PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("DataScalesDivide"));

      if (dataScalesDivideNavigator == null)
      {
        return null;
      }

      // TrendScales queries "TrendScales/TrendScale" relative to the node it is given, so it must
      // receive the property node itself, not its TrendScales child.
      var migratedTrendScales = new TrendScales(dataScalesDivideNavigator).Migrate();

      // Replaces the "Name" entry so the result carries this property's name rather than whatever
      // TrendScales placed there.
      migratedTrendScales["Name"] = "DataScalesDivide";

      return migratedTrendScales;
    }
  }

  class DataScalesFullCommon : BaseProperty, IMigrateProperty
  {
    public DataScalesFullCommon(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      //Get the Xpath navigator pointing to DataScalesFull 
      var trendScaleNavigator = PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("DataScales") + "/TrendScales");
      if (trendScaleNavigator == null)
      {
        return null;
      }

      var dataScalesFullCommon = new List<object>();

      // ChannelNameEnabled is read from the TrendScales node itself; the grid and label flags
      // below are read from its first TrendScale child.
      dataScalesFullCommon.AddIfNotNull(new ChannelNameEnabled(trendScaleNavigator).Migrate());
      // SelectSingleNode returns only the first TrendScale, so flags on any later scales do not
      // reach this struct.
      var trendNavigator = trendScaleNavigator.SelectSingleNode("TrendScale");
      dataScalesFullCommon.AddIfNotNull(new GridEnabled(trendNavigator).Migrate());
      dataScalesFullCommon.AddIfNotNull(new DataLabelEnabled(trendNavigator).Migrate());

      return Utility.GetDictionary("DataScalesFullCommon", PropertyValueType.Struct, dataScalesFullCommon);
    }
  }

  class DataScalesDivideCommon : BaseProperty, IMigrateProperty
  {
    public DataScalesDivideCommon(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      //Get the Xpath navigator pointing to DataScalesDivide 
      var trendScaleNavigator = PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("DataScalesDivide")+ "/TrendScales");
      if (trendScaleNavigator == null)
      {
        return null;
      }

      var dataScalesDivideCommon = new List<object>();

      dataScalesDivideCommon.AddIfNotNull(new ChannelNameEnabled(trendScaleNavigator).Migrate());
      // ShowAxis is pointed at the ScaleAttribute node under the first scale's Scale property, not
      // at the TrendScales or TrendScale nodes that the other flags use.
      dataScalesDivideCommon.AddIfNotNull(new ShowAxis(trendScaleNavigator.SelectSingleNode("TrendScale/Property[@ID='Scale']/ScaleAttribute")).Migrate());
      var trendNavigator = trendScaleNavigator.SelectSingleNode("TrendScale");
      // The struct's members appear in the order they are added here, and a member is added only
      // if its own migration returns a value.
      dataScalesDivideCommon.AddIfNotNull(new DataScalePosition(trendNavigator).Migrate());
      dataScalesDivideCommon.AddIfNotNull(new ScaleEnabled(trendNavigator).Migrate());
      dataScalesDivideCommon.AddIfNotNull(new GridEnabled(trendNavigator).Migrate());
      dataScalesDivideCommon.AddIfNotNull(new DataLabelEnabled(trendNavigator).Migrate());

      return Utility.GetDictionary("DataScalesDivideCommon", PropertyValueType.Struct, dataScalesDivideCommon);
    }
  }

  class DataScalesFull : BaseProperty, IMigrateProperty
  {
    public DataScalesFull(XPathNavigator propertyNavigator) : base(propertyNavigator) { }

    public IDictionary<string, object> Migrate()
    {
      var dataScalesFullNavigator = PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("DataScales"));

      if (dataScalesFullNavigator == null)
      {
        return null;
      }

      var migratedTrendScales = new TrendScales(dataScalesFullNavigator).Migrate();

      migratedTrendScales["Name"] = "DataScalesFull";

      return migratedTrendScales;
    }
  }
}
