/*
 * Migrates a picture display node. It runs the base migration, sets Type to "PictureDisplay" and
 * appends eleven properties in a fixed order. These cover stroke, fill, image selection and data
 * folder settings.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class PictureDisplay : BaseGraphicObject
    {
        public PictureDisplay(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
        }
        public override IDictionary<string, object> Migrate()
        {
            var newObject = base.Migrate();
            newObject["Type"] = "PictureDisplay";
            var properties = newObject["Properties"] as List<object>;
            // Stroke, StrokeArrow and Cap are added here without any condition, ahead of Fill.
            properties.AddIfNotNull(PropertyFactory.GetProperty("Stroke").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("StrokeArrow").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Cap").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            // NumberOfImages, ImageIndex and ChangeImageOperation sit next to each other in the
            // output list.
            properties.AddIfNotNull(PropertyFactory.GetProperty("NumberOfImages").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ImageIndex").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ChangeImageOperation").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DisplaySettings").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataDriveInRuntime").Migrate());
            // The data drive and folder entries come last. Each is migrated separately through its
            // own property object.
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataFolderInRuntime").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("DataFolderInPC").Migrate());
            return newObject;
        }
    }
}
