/*
 * Converts a periodic trigger node into a periodic trigger token, copying its name and period and
 * mapping the textual unit onto an entry of OperationItemsLists.PeriodicUnits.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Helpers;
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
    internal class PeriodicTrigger : IMigrateTrigger
    {
        /// <summary>
        /// Supplies the target service used in the creation information.
        /// </summary>
        private IDomainLayer _domainLayer;
        public PeriodicTrigger(IDomainLayer domainLayer)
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
            // The token comes from TokenFactory, and its Token is cast to PeriodicTriggerToken so
            // its fields can be set.
            var triggerToken = TokenFactory.Create(TokenTypes.PeriodicTrigger, creationInformation);
            var triggerdata = triggerToken.Token as PeriodicTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            // Interval and unit are set independently: Period 5 with Unit "secs" gives Interval 5
            // and the "Secs" unit entry.
            triggerdata.Interval = triggerNavigator.GetIntValueFromProperty("Period");
            // Matching is exact, and "100ms", "secs", "mins" and "hours" are the only recognised
            // spellings; "Secs" or an empty Unit leaves SelectedUnit as it was when the token was
            // created.
            switch (triggerNavigator.GetStringValueFromProperty("Unit"))
            {
                case "100ms":
                    {
                        triggerdata.SelectedUnit = OperationItemsLists.PeriodicUnits["OneHundredMsecs"];
                        break;
                    }
                case "secs":
                    {
                        triggerdata.SelectedUnit = OperationItemsLists.PeriodicUnits["Secs"];
                        break;
                    }
                case "mins":
                    {
                        triggerdata.SelectedUnit = OperationItemsLists.PeriodicUnits["Mins"];
                        break;
                    }
                case "hours":
                    {
                        triggerdata.SelectedUnit = OperationItemsLists.PeriodicUnits["Hours"];
                        break;
                    }
            }
            return triggerToken;
        }
    }
}
