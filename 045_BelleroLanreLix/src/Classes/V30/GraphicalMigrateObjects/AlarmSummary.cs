/*
 * Migrates an alarm summary element: the base graphic object's dictionary is retagged with Type
 * "AlarmSummary", and the object's own properties are appended to its Properties list. Each
 * property is migrated through PropertyFactory and passed to AddIfNotNull in a fixed order, so the
 * output order follows the order of these calls. The text font property is split into two separate
 * entries, and Angle is taken out only after every addition.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class AlarmSummary : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public AlarmSummary(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        /// <summary>
        /// The base Migrate must run first, because it supplies the Properties list and the Type
        /// key written here; the dictionary returned is that base one, changed in place.
        /// </summary>
        public override IDictionary<string, object> Migrate()
        {
            IDictionary<string, object> innerEntries = base.Migrate();
            innerEntries["Type"] = "AlarmSummary";

            // Assumes the base result holds a List<object> under Properties; every entry below is
            // appended to that same list.
            var properties = innerEntries["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataSource").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SelectionMethod").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowTitle").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ColorMode").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ActualWidth").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ColumnGridColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ColumnGridThickness").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Border").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("BorderThickness").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TitleFontSize").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("BodyFontSize").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Columns").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DefaultOrderKey").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("TitleFontColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowFilter").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowSort").Migrate());

            // TextFontType migrates to one dictionary that may carry TextMode and FontType
            // sub-dictionaries; each is lifted out and handed on as a property of its own, and the
            // outer dictionary is never added.
            var fontNode = PropertyFactory.GetProperty("TextFontType").Migrate();
            // A null font result, a missing key, or a value that is not a dictionary each yield
            // null here, so no real entry is handed on for that part.
            properties.AddIfNotNull(fontNode != null && fontNode.ContainsKey("TextMode")
                ? fontNode["TextMode"] as IDictionary<string, object>
                : null);

            properties.AddIfNotNull(fontNode != null && fontNode.ContainsKey("FontType")
                ? fontNode["FontType"] as IDictionary<string, object>
                : null);
            properties.AddIfNotNull(PropertyFactory.GetProperty("SelectedParameter").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SelectedVariable").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("SelectedAlarmGroup").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ColumnFilter").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ExceptRTN").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ActiveFillColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("AckFillColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ReturnFillColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ActiveTextColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("AckTextColor").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ReturnTextColor").Migrate());

            //Remove Angle Property From DictionaryEntries if Present
            Utility.RemoveSpecificPropertyFromProperties(ref properties, "Angle");
            return innerEntries;
        }
    }
}
