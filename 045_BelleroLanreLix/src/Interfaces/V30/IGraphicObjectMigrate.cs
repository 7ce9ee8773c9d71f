/*
 * Migrates graphic objects from service XML onto a screen, with separate entry points for content
 * screens and master screens.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IGraphicObjectMigrate
    {
        void MigrateContentScreenObjects(IScreen screen, XPathNavigator serviceXml);
        void MigrateNavigationScreenObjects(IMasterScreen screen, XPathNavigator serviceXml);
    }
}
