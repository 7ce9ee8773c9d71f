/*
 * Builds an inactivity trigger token for the given screen from a trigger node, copying only its
 * name and inactive time; unlike the gesture migration, it has no case that skips a trigger.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Triggers
{
    internal class InactivityTrigger : IMigrateTrigger
    {
        /// <summary>
        /// Provides the target service placed in the token creation information.
        /// </summary>
        private IDomainLayer _domainLayer;
        public InactivityTrigger(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }
        public TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            var creationInformation = new TokenCreateInformation
            {
                CurrentScreen = currentScreen,
                ExternalAccessor = _domainLayer.ProjectService.TargetService
            };
            var triggerToken = TokenFactory.Create(TokenTypes.InactivityTrigger, creationInformation);
            var triggerdata = triggerToken.Token as InactivityTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            // InactiveTime is copied unscaled, so a value of 30 stays 30; the gesture KeepTime is
            // multiplied by ten instead.
            triggerdata.Time = triggerNavigator.GetIntValueFromProperty("InactiveTime");

            return triggerToken;
        }
    }
}
