/*
 * Migrates an object event trigger node into one of three token kinds, chosen by its Target and,
 * for panel events, by the navigation data. A "System" target becomes a runtime application
 * trigger whose condition is Stop only for a "Shutdown" event. An "Operation" target is not
 * migrated and yields null, and every other target is treated as a panel event. A panel event
 * becomes a screen status trigger when the navigation service reader has a non-blank navigation
 * path for that panel, and a content status trigger otherwise; both carry the same panel
 * condition.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Triggers
{
    internal class ObjectEventTrigger : IMigrateTrigger
    {
        private IDomainLayer _domainLayer;
        /// <summary>
        /// Used to resolve the navigation service reader each time a panel event is migrated.
        /// </summary>
        private IServiceLocator _serviceLocator;
        public ObjectEventTrigger(IDomainLayer domainLayer,IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
        }
        public TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            var triggerType = triggerNavigator.GetStringValueFromProperty("Target");
            // Matching is exact and case-sensitive, so "system" or an empty Target falls to the
            // panel branch.
            switch (triggerType)
            {
                case ("System"):
                    {
                        return MigrateSystemObjectEvent(triggerNavigator,currentScreen);
                    }
                case ("Operation"):
                    {
                        return null;
                    }
                default:
                    {
                        return MigratePanelObjectEvent(triggerNavigator,currentScreen);
                    }
            }
        }


        /// <summary>
        /// Both possible results take the same ScriptName and condition; only the token type
        /// differs.
        /// </summary>
        private TokenNode MigratePanelObjectEvent(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            var creationInformation = new TokenCreateInformation
            {
                CurrentScreen = currentScreen,
                ExternalAccessor = _domainLayer.ProjectService.TargetService
            };

            var type = triggerNavigator.GetStringValueFromProperty("EventType");
            // Event types other than Inactive and AfterFirstDrawing keep the Active condition.
            var panelCondition = PanelConditionTypes.Active;
            switch (type)
            {
                case ("Inactive"):
                    {
                        panelCondition = PanelConditionTypes.Inactive;
                        break;
                    }
                case ("AfterFirstDrawing"):
                    {
                        panelCondition = PanelConditionTypes.AfterFirstDrawing;
                        break;
                    }
                default: break;
            }
            // Here Source is read as an integer panel id and matched against PanelId; Find returns
            // the first match, or null when none matches.
            var panelId = triggerNavigator.GetIntValueFromProperty("Source");
            var panelNavigationPath = _serviceLocator.Resolve<INavigationServiceReader>().NavigationItems
                .Find(x => x.PanelId == panelId);
            // A missing navigation item and a null, empty or whitespace path are handled alike,
            // and both produce a content status trigger.
            if (string.IsNullOrWhiteSpace(panelNavigationPath?.NavigationPath))
            {
                var contentStatcriptionToken = TokenFactory.Create(TokenTypes.ContentStatusTrigger, creationInformation);
                var contentStatusTriggerToken = contentStatcriptionToken.Token as ContentStatusTriggerToken;
                contentStatusTriggerToken.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
                contentStatusTriggerToken.SelectedCondition = panelCondition;
                return contentStatcriptionToken;
            }
            else
            {
                // A panel with a non-blank navigation path is migrated as a screen status trigger
                // instead.
                var informationToken = TokenFactory.Create(TokenTypes.ScreenStatusTrigger, creationInformation);
                var screenStatusTriggerToken = informationToken.Token as ScreenStatusTriggerToken;
                screenStatusTriggerToken.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
                screenStatusTriggerToken.SelectedCondition = panelCondition;
                return informationToken;
            }
        }

        private TokenNode MigrateSystemObjectEvent(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            var creationInformation = new TokenCreateInformation
            {
                CurrentScreen = currentScreen,
                ExternalAccessor = _domainLayer.ProjectService.TargetService
            };
            // System events never read Source; only Name and EventType are used.
            var triggerToken = TokenFactory.Create(TokenTypes.RuntimeApplicationTrigger, creationInformation);
            var triggerdata = triggerToken.Token as RuntimeApplicationTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            // Any event type other than "Shutdown" maps to Start.
            triggerdata.SelectedCondition = triggerNavigator.GetStringValueFromProperty("EventType") == "Shutdown"
                ? RuntimeAppConditions.Stop
                : RuntimeAppConditions.Start;
            return triggerToken;
        }
    }
}
