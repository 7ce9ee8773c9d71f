/*
 * Converts one gesture trigger node into a gesture trigger token for the given screen, or returns
 * null when the trigger must not be migrated. Migrate first drops triggers attached to the panel
 * migrator's next or previous switch objects. It also drops triggers whose Source contains the
 * container path that GetSystemGestureContainerPath picks for the panel template. It then creates
 * the token through TokenFactory and copies the name, delay, gesture type and hold time. When a
 * sequence host can be built and the token already has a first child, the host replaces that
 * child.
 */
using System.Linq;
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
    internal class GestureTrigger : IMigrateTrigger
    {
        /// <summary>
        /// Supplies the project's target service, which goes into the creation information of the
        /// token built here.
        /// </summary>
        private readonly IDomainLayer _domainLayer;
        public GestureTrigger(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }
        public TokenNode Migrate(XPathNavigator triggerNavigator,IScreenModel currentScreen)
        {
            // Only this extracted name is compared with the switch names below; the system panel
            // check further down uses the raw Source string instead.
            var selectedObject = Utility.ExtractGraphicalObjectName((triggerNavigator.GetStringValueFromProperty("Source")));

            //No need to migrate the trigger attached to the SOReturnButton panel present in Panel Switch
            //Column Converter and Slider Meter
            var panelMigrator = Utility.ServiceLocator.Resolve<IMigrateServicePanel>();
            // Both switch names must be set before either is compared; if one is null, this check
            // skips nothing.
            if (panelMigrator.NextSwitchName != null && panelMigrator.PreviousSwitchName != null)
            {
                if (panelMigrator.NextSwitchName.Equals(selectedObject) ||
                    panelMigrator.PreviousSwitchName.Equals(selectedObject))
                {
                    return null;
                }
            }

            //Triggers created on objects inside a system service panel container are not migrated

            if (triggerNavigator.GetStringValueFromProperty("Source").Contains(
                GetSystemGestureContainerPath(triggerNavigator.GetStringValueFromProperty("/SoImagine/Services/Panel/{Template}"))))
            {
                // For example, a "Left" template skips any Source containing "Canvas1.Canvas5". An
                // unrecognised template yields a fixed fallback string, so only a Source
                // containing that text is skipped.
                return null;
            }

            var creationInformation = new TokenCreateInformation
            {
                CurrentScreen = currentScreen,
                ExternalAccessor = _domainLayer.ProjectService.TargetService
            };

            var triggerToken = TokenFactory.Create(TokenTypes.GestureTrigger, creationInformation);
            var triggerdata = triggerToken.Token as GestureTriggerToken;
            triggerdata.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            var gestureType = triggerNavigator.GetStringValueFromProperty("EventType");
            triggerdata.EnableDelay = triggerNavigator.GetBooleanValueFromProperty("KeepTimeEnabled");
            if (triggerdata.EnableDelay)
            {
                // KeepTime is scaled by ten, so KeepTime 5 becomes DelayTime 50; it is read only
                // when the delay is enabled.
                triggerdata.DelayTime = triggerNavigator.GetIntValueFromProperty("KeepTime") * 10;
            }
            if (!string.IsNullOrEmpty(gestureType))
            {
                triggerdata.SelectedGesture = GetGestureType(gestureType);
            }
            // HoldTime is read only for Hold, which GetGestureType returns for "whilepress"; an
            // empty EventType leaves SelectedGesture as the factory created it.
            if (triggerdata.SelectedGesture == GestureTypes.Hold)
            {
                triggerdata.HoldTime = triggerNavigator.GetIntValueFromProperty("Duration");
            }

            var sequenceHost = ValueTokenHelper.CreateTokenNode(triggerNavigator, creationInformation, true);
            if (sequenceHost != null)
            {
                // Put sequence host before we try and migrate actions
                if (triggerToken.Children.ElementAtOrDefault(0) != null)
                {
                    // Only an existing first child is replaced; if the token has no children, the
                    // built sequence host is dropped.
                    triggerToken.Children[0] = sequenceHost;
                }
            }

            return triggerToken;
        }

        /// <summary>
        /// This method is used for getting the container path of the System Service panel
        /// (Left, Icon, Slider) whose triggers are not migrated to v3.0
        /// </summary>
        /// <param name="panelType"></param>
        /// <returns>Returns the container path of the panel</returns>
        internal string GetSystemGestureContainerPath(string panelType)
        {
            // Matching is case-sensitive, so "left" falls to the default branch.
            switch (panelType)
            {
                case "Left":
                    return "Canvas1.Canvas5";
                case "Slider":
                    return "Canvas1.Switch";
                case "Icon":
                    return "Canvas1.Grid1.Canvas3";
                default:
                    return "randomString";
            }
        }

        private GestureTypes GetGestureType(string eventType)
        {
            // Lower-casing makes the match case-insensitive, so "DoubleClick" maps to DoubleTap;
            // any unmatched value, including "click", becomes Click.
            var gestureType = eventType.ToLower();
            switch (gestureType)
            {
                case "press":
                    return GestureTypes.Press;
                case "release":
                    return GestureTypes.Release;
                case "whilepress":
                    return GestureTypes.Hold;
                case "doubleclick":
                    return GestureTypes.DoubleTap;
                default:
                    return GestureTypes.Click;
            }
        }
    }
}
