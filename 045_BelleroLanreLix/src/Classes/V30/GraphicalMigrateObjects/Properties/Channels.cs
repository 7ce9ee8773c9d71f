/*
 * Turns each Channel node of a trend object into one struct of migrated channel settings and
 * returns them together as a Channels StructList entry. Migrate walks the nodes in document order
 * and calls the private helpers for each one; every helper queries relative to that channel node,
 * and its result is appended through AddIfNotNull. Fill and Stroke are handed to their own
 * property classes, built on the channel navigator. The data range is migrated only for channels
 * that do not use the global scale.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;
using static Bellero.LanreLix.Classes.V30.Extensions;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Channels : BaseProperty, IMigrateProperty
    {
        public Channels(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // The Channels property query is extended down to each Channel element; a source with
            // no channels yields a Channels entry holding an empty list.
            var channelNodes = PropertyNavigator.Select(Utility.CreatePropertyQuery("Channels") + "/Channels/Channel");
            var channelsList = new List<object>();

            foreach (XPathNavigator channelNavigator in channelNodes)
            {
                var channelList = new List<object>();
                // The element name of the object navigator is passed on so that
                // MigrateChannelVariable can choose the variable type.
                channelList.AddIfNotNull(MigrateChannelVariable(channelNavigator, PropertyNavigator.Name));
                channelList.AddIfNotNull(MigrateChannelDisplayFormat(channelNavigator));
                channelList.AddIfNotNull(MigrateChannelFill(channelNavigator));
                channelList.AddIfNotNull(MigrateChannelStroke(channelNavigator));
                channelList.AddIfNotNull(MigrateChannelTrendMarker(channelNavigator));
                channelList.AddIfNotNull(MigrateChannelUseGlobalDataScale(channelNavigator));
                channelList.AddIfNotNull(MigrateChannelVisibility(channelNavigator));
                channelList.AddIfNotNull(MigrateStartIndex(channelNavigator));
                channelList.AddIfNotNull(MigrateNumberOfData(channelNavigator));

                // Min and Max are taken from the channel's own DataRange only when
                // UseGlobalDataScale reads false; a channel on the global scale carries just the
                // UseGlobalRange flag added above.
                if (!channelNavigator.GetBooleanValueFromProperty("UseGlobalDataScale"))
                {
                    channelList.AddIfNotNull(MigrateMin(channelNavigator));
                    channelList.AddIfNotNull(MigrateMax(channelNavigator));
                }

                // Each channel is wrapped as a dictionary whose single Value key holds its
                // property list, the same per-item shape Columns builds.
                var channelEntry = new Dictionary<string, object>
                {
                    { "Value", channelList }
                };
                channelsList.Add(channelEntry);
            }

            return Utility.GetDictionary("Channels", PropertyValueType.StructList, PropertyValueType.List, channelsList);
        }

        private IDictionary<string, object> MigrateChannelDisplayFormat(XPathNavigator channelNavigator)
        {
            return MigrateProperty(channelNavigator, "{DisplayFormat}", "DisplayFormat", PropertyValueType.Enum);
        }

        /// <summary>
        /// Fill and Stroke receive the channel node as their root, so their queries resolve inside
        /// this channel rather than on the whole object.
        /// </summary>
        private IDictionary<string, object> MigrateChannelFill(XPathNavigator channelNavigator)
        {
            return new Fill(channelNavigator).Migrate();
        }

        private IDictionary<string, object> MigrateChannelStroke(XPathNavigator channelNavigator)
        {
            return new Stroke(channelNavigator).Migrate();
        }

        private IDictionary<string, object> MigrateChannelTrendMarker(XPathNavigator channelNavigator)
        {
            // The source TrendMarker value is carried over as an Enum under the target name Mark,
            // with no remapping here.
            return MigrateProperty(channelNavigator, "{TrendMarker}", "Mark", PropertyValueType.Enum);
        }

        private IDictionary<string, object> MigrateChannelUseGlobalDataScale(XPathNavigator channelNavigator)
        {
            return MigrateProperty(channelNavigator, "{UseGlobalDataScale}", "UseGlobalRange", PropertyValueType.Bool);
        }

        private IDictionary<string, object> MigrateChannelVariable(XPathNavigator channelNavigator, string trendType)
        {
            // A navigator named BlockTrend gives a LiveDataVariable; any other name gives a
            // TrendVariable.
            return MigrateProperty(channelNavigator, "{Variable}", "Variable", trendType == "BlockTrend" ? PropertyValueType.LiveDataVariable : PropertyValueType.TrendVariable);
        }

        private IDictionary<string, object> MigrateChannelVisibility(XPathNavigator channelNavigator)
        {
            return MigrateProperty(channelNavigator, "{IsVisible}", "Visibility", PropertyValueType.Bool);
        }

        private IDictionary<string, object> MigrateMax(XPathNavigator channelNavigator)
        {
            // Min and Max read the DataRange struct nested in the channel, and Migrate calls them
            // only in its non-global-scale branch.
            return MigrateProperty(channelNavigator, "{DataRange}/DataRange/{Max}", "Max", PropertyValueType.Int);
        }

        private IDictionary<string, object> MigrateMin(XPathNavigator channelNavigator)
        {
            return MigrateProperty(channelNavigator, "{DataRange}/DataRange/{Min}", "Min", PropertyValueType.Int);
        }

        private IDictionary<string, object> MigrateNumberOfData(XPathNavigator channelNavigator)
        {
            return MigrateProperty(channelNavigator, "{NumberOfData}", "NumberOfData", PropertyValueType.Int);
        }

        private IDictionary<string, object> MigrateStartIndex(XPathNavigator channelNavigator)
        {
            return MigrateProperty(channelNavigator, "{StartIndex}", "StartElement", PropertyValueType.Int);
        }
    }
}
