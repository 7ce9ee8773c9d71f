/*
 * Declares how trigger-action XML, read through XPath navigators, is migrated into a screen model.
 * Each method takes the screen being built, and panel operations are kept as a dictionary nested
 * two levels deep with string keys.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
namespace Bellero.LanreLix.Interfaces.V30 {
	internal interface IMigrateTriggerActions {
		IDictionary<string, IDictionary<string, XPathNavigator>> PanelOperations { get; }
		void Migrate(XPathNavigator triggerActionNavigator, IScreenModel currentScreen, List<string> navigationSwitche);
		void MigrateTOA(IDictionary<string, XPathNavigator> actions, IDictionary<string, XPathNavigator> triggers, IDictionary<string, IDictionary<string, XPathNavigator>> operations, IScreenModel currentScreen);
		/// <summary>
		/// Returns one token node and also passes a second one back through the out parameter, so a
		/// single trigger yields two nodes.
		/// </summary>
		TokenNode MigrateTriggerAndAddToScreen(XPathNavigator triggerNode, IScreenModel currentScreen, out TokenNode conditionalNode);
	}
}
