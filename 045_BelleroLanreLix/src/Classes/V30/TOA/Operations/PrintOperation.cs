/*
 * Converts a print operation into a debug print operator token with exactly one child, the value
 * to print. A TargetType of exactly "Variable" produces a variable token bound through the
 * PropertyBinding under Value. Any other target type produces a constant built from the Value
 * text.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class PrintOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            var valueNode = operationNavigator.SelectNode("{Value}");

            //Creats token node for the value assoicated with the operation.
            var tokenValue = CreateValueToken(operationNavigator, tokenCreateInformation);
            var printTokenNode = TokenFactory.Create(TokenTypes.DebugPrintOperator, tokenCreateInformation);
            // The factory's default children are cleared, so the printed value becomes the node's
            // only child.
            printTokenNode.ClearChildren();
            printTokenNode.AddChild(tokenValue);

            return printTokenNode;
        }

        private TokenNode CreateValueToken(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            //Creates the value token that will be used in the print token.
            var targetType = operationNavigator.GetStringValueFromProperty("TargetType");
            // The comparison is case-sensitive, so "variable" in lower case takes the constant
            // path.
            if (targetType == "Variable")
            {
                var dataType = operationNavigator.GetStringValueFromProperty("BindingDataType");
                var bindingObject = operationNavigator.SelectNode("{Value}/Binding/{Source}/PropertyBinding/{Object}").Value;
                var field = operationNavigator.SelectNode("{Value}/Binding/{Source}/PropertyBinding/{Field}").Value;
                return ValueTokenHelper.CreateVariableValueToken(new ValueTokenHelper.BindingValues { Object = bindingObject, Field = field }, tokenCreateInformation);
            }

            // Integer text such as "42" becomes a dint constant, while "4.2" or "Hello" becomes a
            // string constant.
            var staticValue = operationNavigator.GetStringValueFromProperty("Value");
            return ValueTokenHelper.CreateConstantToken(int.TryParse(staticValue, out int _) ? "dint" : "string", new ValueTokenHelper.BindingValues { Object = staticValue }, tokenCreateInformation);
        }
    }
}
