/*
 * Extends the trigger migration contract with two ways to build a token node: one from an XML
 * trigger, the other from a variable name and event type. Each also returns a condition token.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
namespace Bellero.LanreLix.Interfaces.V30 {
	internal interface IMigrateTriggerConditional : IMigrateTrigger {
		TokenNode CreateResultOfOperationTrigger(string variableName, IScreenModel currentScreen, out TokenNode conditionToken, string eventType);
		TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen, out TokenNode conditionToken);
	}
}
