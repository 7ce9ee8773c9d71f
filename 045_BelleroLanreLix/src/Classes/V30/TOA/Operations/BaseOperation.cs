/*
 * Builds the optional interlock condition used by each operation migrator. The result is an If
 * token whose second child is an Equal comparison between the interlock variable and a zero-like
 * constant. When AllowInterlock is false, or no variable token can be created, the out parameter
 * is null. The constant's type follows the variable's declared data type: numeric-like types
 * compare against Int 0, and all others compare against Bool false.
 */
using System;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class BaseOperation
    {
        /// <summary>
        /// Each derived Migrate calls this first, and a null conditionalToken means the operation
        /// has no interlock.
        /// </summary>
        public void MigrateInterlock(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation,
            out TokenNode conditionalToken)
        {
            var allowInterlock = operationNavigator.GetBooleanValueFromProperty("AllowInterlock");
            if (!allowInterlock)
            {
                conditionalToken = null;
                return;
            }

            // Both tokens are created before the variable token is checked, so they are simply
            // dropped when that token turns out null.
            var conditionalToken1 = TokenFactory.CreateIfToken(tokenCreateInformation);
            var conditionalToken2 = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);

            var equalOperatorToken = (ComparisonOperatorToken)conditionalToken2.Token;
            equalOperatorToken.SelectedOperatorType = ComparisonType.Equal;

            // The interlock variable name comes from the bound object of the Interlock property.
            // The same name is used both for the variable token and for the project variable
            // lookup.
            var interlock = operationNavigator.GetStringValueFromProperty(@"{Interlock}/Binding/{Source}/PropertyBinding/{Object}");
            var variableTokenNode = ValueTokenHelper.CreateVariableValueToken(
                new ValueTokenHelper.BindingValues { Object = interlock }, tokenCreateInformation);

            if (variableTokenNode == null)
            {
                conditionalToken = null;
                return;
            }

            var constantTokenNode = TokenFactory.Create(TokenTypes.Constant, tokenCreateInformation);
            var constantToken = (ConstantToken)constantTokenNode.Token;

            var variable = Utility.DomainLayer.ProjectService.TargetService.VariableService.GetVariableByName(interlock);
            // An unknown variable or an unparsable data type falls to VariableTypes.Unknown,
            // which the switch treats as a boolean comparison.
            if (!Enum.TryParse(variable?.DataType, out VariableTypes variableType))
                variableType = VariableTypes.Unknown;
            switch (variableType)
            {
                // A DINT variable yields "variable == Int 0". DATE_AND_TIME and UDT are compared
                // as Int too, while BOOL and any type not listed yield "variable == Bool false".
                case VariableTypes.INT:
                case VariableTypes.SINT:
                case VariableTypes.USINT:
                case VariableTypes.UINT:
                case VariableTypes.REAL:
                case VariableTypes.LREAL:
                case VariableTypes.DATE_AND_TIME:
                case VariableTypes.UDINT:
                case VariableTypes.DINT:
                case VariableTypes.UDT:
                case VariableTypes.WORD:
                case VariableTypes.DWORD:
                case VariableTypes.LWORD:
                case VariableTypes.BYTE:
                    constantToken.SelectedConstantType = "Int";
                    constantToken.Value = "0";
                    break;
                case VariableTypes.BOOL:
                default:
                    constantToken.SelectedConstantType = "Bool";
                    constantToken.Value = "false";
                    break;
            }

            // The variable goes into slot 0 and the constant into slot 1 by index. This relies on
            // the factory-created comparison node already having two child slots, and on the If
            // node having at least two, because its slot 1 receives the comparison.
            conditionalToken2.Children[0] = variableTokenNode;
            conditionalToken2.Children[1] = constantTokenNode;

            conditionalToken1.Children[1] = conditionalToken2;

            conditionalToken = conditionalToken1;
        }
    }
}
