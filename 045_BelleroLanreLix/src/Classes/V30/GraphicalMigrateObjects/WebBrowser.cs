/*
 * Migrates a web browser node: base properties, Type "WebBrowser", then Navigate, ShowAddressBar
 * and ShowToolBar appended in that order.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class WebBrowser : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;
        public WebBrowser(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }
        public override IDictionary<string, object> Migrate()
        {
            // Must run before the indexer calls, since it creates the dictionary and its
            // Properties list.
            var newObject = base.Migrate();
            newObject["Type"] = "WebBrowser";
            var properties = newObject["Properties"] as List<object>;
            // Each property object migrates its own value, and the entry it returns is handed to
            // AddIfNotNull.
            properties.AddIfNotNull(PropertyFactory.GetProperty("Navigate").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowAddressBar").Migrate());
            properties.AddIfNotNull(PropertyFactory.GetProperty("ShowToolBar").Migrate());
            return newObject;
        }
    }
}
