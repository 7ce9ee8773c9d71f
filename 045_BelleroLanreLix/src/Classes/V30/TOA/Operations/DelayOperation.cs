/*
 * Converts a delay operation into a delay operator token whose only child is the duration. The
 * duration is either a variable token taken from a binding, or a constant: an integer divided by
 * 1000 becomes a dint constant, and any other text becomes a string constant.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using System.Xml.XPath;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class DelayOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            var delayTokenNode = TokenFactory.Create(TokenTypes.DelayOperator, tokenCreateInformation);

            //Replaces the existing value token with the token for the duration
            var duration = CreateValueToken(operationNavigator, tokenCreateInformation);
            // The factory's default children are removed first. If no duration token could be
            // built, the delay node is returned with no children.
            delayTokenNode.ClearChildren();
            if (duration != null)
                delayTokenNode.AddChild(duration);

            return delayTokenNode;
        }

        private TokenNode CreateValueToken(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            var durationValueNode = operationNavigator.SelectNode("{Duration}");

            //Checks whether the duration is bound to a variable
            if (durationValueNode.InnerXml.Contains("<Binding>"))
            {
                var bindingObject = operationNavigator.SelectNode("{Duration}/Binding/{Source}/PropertyBinding/{Object}").Value;
                var field = operationNavigator.SelectNode("{Duration}/Binding/{Source}/PropertyBinding/{Field}").Value;
                return ValueTokenHelper.CreateVariableValueToken(new ValueTokenHelper.BindingValues { Object = bindingObject, Field = field }, tokenCreateInformation);
            }
            var durationValue = operationNavigator.GetStringValueFromProperty("Duration");
            if (int.TryParse(durationValue, out var durationValueNumber))
            {
                // Integer division truncates, so "2500" becomes "2" and "999" becomes "0". Text
                // that is not an integer, such as "1.5", is left unchanged.
                durationValue = durationValueNumber == 0 ? "0" : (durationValueNumber / 1000).ToString();
            }
            // The value is parsed again, so integer results become dint constants and everything
            // else becomes string constants.
            return ValueTokenHelper.CreateConstantToken(int.TryParse(durationValue, out var _) ? "dint" : "string", new ValueTokenHelper.BindingValues { Object = durationValue }, tokenCreateInformation);
        }
    }
}
