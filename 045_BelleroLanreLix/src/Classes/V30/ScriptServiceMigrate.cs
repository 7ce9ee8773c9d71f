/*
 * Walks each Script node under the project XML's SystemView/Scripts and reads its PanelName
 * property. The project reader is resolved through the static Utility service locator, since this
 * class has no constructor dependencies.
 */
using System.Linq;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.SharedInterfaces.Interfaces;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Services;
namespace Bellero.LanreLix.Classes.V30
{
    internal class ScriptServiceMigrate : IMigrateServiceScript
    {
        public void Migrate()
        {
            foreach (var script in Utility.ServiceLocator.Resolve<IProjectServiceReader>().ProjectServiceXmlNavigator.Select(@"/SoImagine/SystemView/Scripts/Script"))
            {
                ((XPathNavigator)script).GetStringValueFromProperty("PanelName");
            }
        }
    }
}
