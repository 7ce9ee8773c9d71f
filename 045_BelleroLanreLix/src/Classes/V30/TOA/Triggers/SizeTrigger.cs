/*
 * Converts a storage low-space trigger element into an external-device low-space trigger token.
 * The token is created through TokenFactory with the current screen and the project's target
 * service. The trigger's Name, Level and Source properties then fill the token's script name,
 * space threshold and storage.
 */
namespace Bellero.LanreLix.Classes.V30.TOA.Triggers
{
    using System.Xml.XPath;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
    using Bellero.LanreLix.Classes.V30.Model;
    using Bellero.LanreLix.Interfaces.V30;

    internal class SizeTrigger : IMigrateTrigger
    {
        #region Fields

        /// <summary>
        /// Used only to reach the project's target service, which is passed in the token creation
        /// information.
        /// </summary>
        private IDomainLayer _domainLayer;

        #endregion

        #region Constructors and Destructors

        public SizeTrigger(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }

        #endregion

        #region Public Methods and Operators

        public TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            var tokenCreateInformation = new TokenCreateInformation
                                                                   {
                                                                       CurrentScreen = currentScreen,
                                                                       ExternalAccessor = _domainLayer.ProjectService.TargetService,
                                                                   };
            var tokenNode = TokenFactory.Create(TokenTypes.ExternalDeviceLowSpaceTrigger, tokenCreateInformation);
            var token = (ExternalDeviceLowSpaceTriggerToken)tokenNode.Token;
            token.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            // Level is read as an integer and stored unchanged as the space value.
            token.Space = triggerNavigator.GetIntValueFromProperty("Level");
            // Only the exact text SDCard selects the SD card. Any other Source value, including a
            // different letter case, maps to USB storage.
            token.SelectedStorage = triggerNavigator.GetStringValueFromProperty("Source") == "SDCard" ? Storages.SDCard : Storages.USBStorage;
            return tokenNode;
        }

        #endregion
    }
}
