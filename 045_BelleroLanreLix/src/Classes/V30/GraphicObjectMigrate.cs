/*
 * Migrates graphical objects from a v2.4 panel service XML into v3.0 property-object trees, for
 * both content screens and master (navigation) screens. Each public entry point finds its
 * container nodes by XPath under the panel path and passes them to MigrateChildren.
 * MigrateChildren first registers every panel object's name and type with the property mapper
 * service, then converts each child element through the graphic object factory and the domain
 * model factory, and attaches the results to the target container. For master screens, the grid
 * row heights decide whether the header and footer are enabled, and each section's root canvas
 * fill is copied before its children are migrated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

namespace Bellero.LanreLix.Classes.V30
{
    internal class GraphicObjectMigrate : IGraphicObjectMigrate
    {
        /// <summary>
        /// All XPath queries built from this prefix start at the document root, so the result does
        /// not depend on where the navigator is positioned.
        /// </summary>
        private const string ServicePath = "/SoImagine/Services/Panel/";
        private readonly IScreen _currentScreen;
        private readonly IDomainLayer _domainLayer;
        private readonly IGraphicObjectFactory _graphicObjectFactory;
        private readonly IPropertyFactory _propertyFactory;
        private readonly IPropertyMapperService _propertyMapperService;
        private readonly string _v2_4currentScreenName;

        public GraphicObjectMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator, IScreen currentScreen, string v2_4currentScreenName = null)
        {
            _domainLayer = domainLayer;
            _graphicObjectFactory = serviceLocator.Resolve<IGraphicObjectFactory>();
            _propertyMapperService = serviceLocator.Resolve<IPropertyMapperService>();
            // Built with null arguments. Within this class it is used only to turn a migrated Fill
            // into a property value in SetRootCanvasFillColor.
            _propertyFactory = new PropertyFactory(null, null, null);
            _currentScreen = currentScreen;
            // When no v2.4 name is given, the current screen's name becomes the key prefix for the
            // objects registered in GetPanelObjects.
            _v2_4currentScreenName = v2_4currentScreenName ?? _currentScreen.Name;
        }

        public void MigrateContentScreenObjects(IScreen screen, XPathNavigator serviceXml)
        {
            // A root Canvas is preferred over a Grid. If neither exists, nothing is migrated.
            // Children are attached to the screen's first property object.
            var eContainer = serviceXml.SelectSingleNode(ServicePath + "Canvas") ?? serviceXml.SelectSingleNode(ServicePath + "Grid");
            if (eContainer == null)
            {
                return;
            }
            //Add children
            MigrateChildren(eContainer, screen.PropertyObjects[0]);
        }

        public void MigrateNavigationScreenObjects(IMasterScreen screen, XPathNavigator serviceXml)
        {
            //Get Grid objects
            var timingPanel = screen.PropertyObjects.FirstOrDefault(x => x.Name == "_MainScreen");
            // If either _MainScreen or its Blank1 child is missing, the method returns without
            // migrating anything or setting any header or footer flags.
            var gridPanel = timingPanel?.PropertyObjects.FirstOrDefault(x => x.Name == "Blank1");
            if (gridPanel == null)
            {
                return;
            }

            var addedHeader = false;
            var addedFooter = false;
            var i = 0;
            // Selects the Height property of each grid RowDefinition in document order; the rows
            // are read as header, content and footer.
            var navigatorList = serviceXml.Select(ServicePath + "Canvas/Grid/" + Utility.CreatePropertyQuery("RowDefs") + @"/RowDefinitions/RowDefinition/" + Utility.CreatePropertyQuery("Height"));
            var k = 0;
            //Get Grid Rows Properties
            foreach (XPathNavigator rowData in navigatorList)
            {
                // i and k advance together, so the n-th row height maps to entry n-1 of the Rows
                // list.
                k++;
                i++;
                // If Rows is not a ListValue, prop is null and only the header and footer checks
                // run for this row.
                var prop = (gridPanel.Properties["Rows"] as ListValue)?[i - 1].Children.FirstOrDefault();
                // The second row is forced to "*" so the content row takes the remaining space,
                // while the other rows copy the XML text. For example, heights "40", "500", "30"
                // become "40", "*", "30".
                if (prop != null)
                    prop.Value = PropertyHelper.GetPropertyValue(k == 2 ? "*" : rowData.Value, "String", null);
                if (i == 1)
                {
                    // The header is enabled only when the first row parses as an integer above 1.
                    // For example, "40" gives a header height of 40, while "1" or a non-numeric
                    // value such as "Auto" leaves the header off.
                    var headerHeight = 0;
                    addedHeader = int.TryParse(rowData.Value, out headerHeight) && headerHeight > 1;
                    //Header is not present if row-height is <= 1
                    if (addedHeader)
                    {
                        screen.Properties["EnableHeader"] = true;
                        screen.Properties["HeaderHeight"] = headerHeight;
                    }
                }
                else if (i == 3)
                {
                    // The same rule applies to the third row, which controls the footer.
                    var footerHeight = 0;
                    addedFooter = int.TryParse(rowData.Value, out footerHeight) && footerHeight > 1;
                    //Footer is no present if row-height is <= 1
                    if (addedFooter)
                    {
                        screen.Properties["EnableFooter"] = true;
                        screen.Properties["FooterHeight"] = footerHeight;
                    }
                }
            }

            if (addedHeader)
            {
                // The header content lives in the grid canvas named Canvas2.
                var node = serviceXml.SelectSingleNode(ServicePath + @"Canvas/Grid/Canvas[Property[@ID='Name']='Canvas2']");
                // First throws if the grid panel has no _HeaderCanvas.
                var headerContainer = gridPanel.PropertyObjects.First(x => x.Name == "_HeaderCanvas");
                if (node != null)
                {
                    // The fill is applied before the children are migrated. If no Canvas2 node
                    // exists, HeaderFill below takes the header canvas's existing Fill.
                    SetRootCanvasFillColor(node, headerContainer);
                    //Add children from svc if exists
                    MigrateChildren(node, headerContainer);
                }
                screen.Properties["EnableHeader"] = true;
                screen.Properties["HeaderFill"] = headerContainer.Properties["Fill"];
            }
            //Add Content
            var contentNavigator = serviceXml.SelectSingleNode(ServicePath + @"Canvas/Grid/Canvas[Property[@ID='Name']='Canvas3']");
            // Content is migrated from Canvas3 into _ContentViewBox whether or not a header or
            // footer is present.
            if (contentNavigator != null)
            {
                MigrateChildren(contentNavigator, gridPanel.PropertyObjects.First(x => x.Name == "_ContentViewBox"));
            }

            if (addedFooter)
            {
                // The footer canvas name depends on the master screen type: Icon screens use
                // Canvas5, all others use Canvas4.
                var panelName = screen.MasterScreenType == "Icon" ? "Canvas5" : "Canvas4";
                var path = $"Canvas/Grid/Canvas[Property[@ID='Name']='{panelName}']";
                var footerNode = serviceXml.SelectSingleNode(ServicePath + path);
                var footerContainer = gridPanel.PropertyObjects.First(x => x.Name == "_FooterCanvas");

                if (footerNode != null)
                {
                    SetRootCanvasFillColor(footerNode, footerContainer);
                    MigrateChildren(footerNode, footerContainer);
                }
                screen.Properties["EnableFooter"] = true;
                screen.Properties["FooterFill"] = footerContainer.Properties["Fill"];
            }
        }

        /// <summary>
        /// Gets the migrated object for a v2.4 graphical object xml-node.
        /// </summary>
        private IPropertyObject GetMigratedObject(XPathNavigator navigator)
        {
            // A null result from the factory or from Migrate makes the caller skip the node.
            var migratobject = _graphicObjectFactory.GetMigrateObject(navigator, _currentScreen);
            if (migratobject == null)
            {
                return null;
            }
            var properties = migratobject.Migrate();
            if (properties == null)
            {
                return null;
            }
            // Stamps the owning panel's id and type onto the data before the model is created.
            properties.Add("PanelId", _currentScreen.Id);
            properties.Add("ScreenDesignItemType", _currentScreen.Type);
            // The model type is taken from the "Type" entry the migrate object produced.
            return _domainLayer.ProjectService.FactoryAggregator.GraphicObjectModelFactory.CreateModelFromData(properties["Type"].ToString(), properties);
        }

        /// <summary>
        /// Gets all objects in panel and its type.
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        private void GetPanelObjects(XPathNavigator navigator)
        {
            // Maps "<v2.4 screen name>.<object name>" to the object's type so the mapper can
            // resolve parents, for example for stretch properties.
            var panelObjectTypes = new Dictionary<string, string>();
            foreach (XPathNavigator node in navigator.SelectChildren(XPathNodeType.Element))
            {
                if (node.Name == "Property")
                {
                    continue;
                }
                //if type is not supported then use node name instead
                var type = node.GetStringValueFromProperty("Type");
                var name = node.SelectSingleNode(Utility.CreatePropertyQuery("Name"))?.Value;
                // The comparison ignores case. Unsupported types fall back to the element name, so
                // a node with an unrecognised Type is recorded under its tag.
                if (!GraphicObjectFactory.SupportedObjects.Contains(type, StringComparer.InvariantCultureIgnoreCase))
                {
                    type = node.Name;
                }

                // Dictionary.Add throws if two child elements share a name. A child without a Name
                // property is keyed as the screen name followed by a dot.
                panelObjectTypes.Add(_v2_4currentScreenName + "." + name, type);
            }
            // The Container entry maps to the v3.0 panel type derived from the panel's Type
            // property, or from its Template property when Type is absent.
            panelObjectTypes.Add(_v2_4currentScreenName + ".Container", MigratePanelService.Getv30PanelType((navigator.SelectNode(@"/SoImagine/Services/Panel/{Type}") ?? navigator.SelectNode(@"/SoImagine/Services/Panel/{Template}")).Value));
            _propertyMapperService.AddPropertyParents(panelObjectTypes);
        }

        /// <summary>
        /// Will migrate all children for a screen or container.
        /// </summary>
        /// <param name="navigator">The navigator.</param>
        /// <param name="container">The container.</param>
        private void MigrateChildren(XPathNavigator navigator, IPropertyObject container)
        {
            //This is currently the only way to get the name of all panel objects. and is used to get the parent for a v2.4 stretch property
            GetPanelObjects(navigator);
            // Property elements are the container's own settings, not child objects, so they are
            // skipped here just as in GetPanelObjects.
            foreach (XPathNavigator node in navigator.SelectChildren(XPathNodeType.Element))
            {
                if (node.Name == "Property")
                {
                    continue;
                }
                // The Frame named Frame1, and any Canvas that wraps a named Frame, are left out of
                // the migrated tree. They are still registered by GetPanelObjects above.
                if (node.Name == "Frame" && node.GetStringValueFromProperty("Name") == "Frame1")
                {
                    continue;
                }
                //We don't need to migrate these dead containers
                if (node.Name == "Canvas" && node.SelectNode("Frame/{Name}") != null)
                {
                    continue;
                }
                var migratedObject = GetMigratedObject(node);
                if (migratedObject == null)
                {
                    continue;
                }
                // The parent link is set before the object is added, so the container and child
                // refer to each other.
                migratedObject.Parent = container;
                container.PropertyObjects.Add(migratedObject);
            }
        }

        private void SetRootCanvasFillColor(XPathNavigator containerNavigator, IPropertyObject containerCanvas)
        {
            // Reads the fill defined on the v2.4 container node itself. A null result leaves the
            // canvas's current Fill unchanged.
            var fill = new Fill(containerNavigator).Migrate();
            if (fill == null)
            {
                return;
            }
            // The migrated fill is converted into a property, and only its Value is stored on the
            // canvas.
            var property = _propertyFactory.GetProperty(fill);
            containerCanvas.Properties["Fill"] = property.Value;
        }
    }
}
