/*
 * Holds one panel's id, name, type and template, set once by the constructor, plus a navigator
 * that can be attached afterwards.
 */
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V24
{
    internal class PanelItem
    {
        public int PanelId { get; }

        public string PanelName { get; }

        public string PanelTemplate { get; }

        public string PanelType { get; }

        public XPathNavigator ServiceXmlNavigator { get; set; }

        /// <summary>
        /// Type comes before template in the parameter list.
        /// </summary>
        public PanelItem(int panelId, string panelName, string panelType, string panelTemplate)
        {
            PanelId = panelId;
            PanelName = panelName;
            PanelType = panelType;
            PanelTemplate = panelTemplate;
        }
    }
}
