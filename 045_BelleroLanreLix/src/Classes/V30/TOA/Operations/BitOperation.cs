using System;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using static Bellero.LanreLix.Classes.V30.Utility;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    /// <summary>
    /// Bit
    /// </summary>
    internal class BitOperation : BaseOperation, IMigrateOperation
    {
        #region Implementation of IMigrateOperation
        /// <summary>
        /// Routes a bit action to data display, trend mode, or the generic set/reset/toggle or
        /// expression handling.
        /// </summary>
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            // If ActualOperation is 
            // "Data Display.": Then, GraphicalObject.DataDisplay
            // "Turn Up", "Select Numeric/Line Graph", or "deltailed Realtime view", then GraphicalObject.TrendMode
            // "Change the target's property": Target.XXX(property name)
            // "Variable Value Change": VariableValueChangeBool
            switch (this.GetActualOperationType(operationNavigator))
            {
                case "DataDisplay":
                    return MigrateDataDisplay(operationNavigator, tokenCreateInformation);

                case "TrendMode":
                    // TrendOperation sets conditionalToken again, replacing the value from
                    // MigrateInterlock.
                    return new TrendOperation().Migrate(operationNavigator, tokenCreateInformation, out conditionalToken);

                default:
                    // The interlock result is passed by ref, so it is kept unless the expression
                    // path overwrites it.
                    return this.MigateOtherTypes(operationNavigator, tokenCreateInformation, ref conditionalToken);
            }
        }

        /// <summary>
        /// Get default operator type, the default operator type is change.
        /// </summary>
        /// <param name="opeNavigator">OperationNavigator.</param>
        /// <returns>ActualOperation.</returns>
        private string GetActualOperationType(XPathNavigator opeNavigator)
        {
            // default operator type 
           if (opeNavigator.GetStringValueFromProperty("TargetType") == "GraphicalObject")
            {
                // Turn Up : TargetType="GraphicalObject"
                if (!string.IsNullOrEmpty(opeNavigator.GetStringValueFromProperty("ObjectType")))
                {
                    // A non-empty ObjectType is returned unchanged. Only "DataDisplay" has its own
                    // branch; any other value falls to the default case.
                    return opeNavigator.GetStringValueFromProperty("ObjectType");
                }

                // Select Numeric/Line Graph : TargetType="GraphicalObject"
                // detailed Realtime view: TargetType="GraphicalObject"            
                return "TrendMode";
            }

            // Change the target's property : TargetType="Target"
            if (opeNavigator.GetStringValueFromProperty("TargetType") == "Target")
            {
                // TargetPropertyChange has no case of its own and is handled by MigateOtherTypes,
                // like a variable change.
                return "TargetPropertyChange";
            }

            // Variable Value Change: empty
            return "VariableValueChangeBool";
        }

        /// <summary>
        /// Gets the operator type.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns>Operator Type.</returns>
        /// <exception cref="System.InvalidOperationException">Can not cast operator  type</exception>
        private BoolOperatorTypes? GetOperatorType(string operation)
        {
            // An empty operation yields null, so the caller returns no token instead of throwing.
            if (string.IsNullOrEmpty(operation))
            {
                return null;
            }

            switch (operation.ToLower())
            {
                case "set":
                    return BoolOperatorTypes.Set;
                case "reset":
                    return BoolOperatorTypes.Reset;
                case "toggle":
                    return BoolOperatorTypes.Toggle;
                default:
                    throw new InvalidOperationException("Invalid operation type");
            }
        }

        /// <summary>
        /// Migate the types with except Expression.
        /// </summary>
        /// <param name="operationNavigator">The operation navigator</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <param name="conditionalToken">The conditionalToken</param>
        /// <returns>The token.</returns>
        private TokenNode MigateOtherTypes(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, ref TokenNode conditionalToken)
        {
            var operationType = operationNavigator.GetStringValueFromProperty("Operation");

            // Expression operations go to the resolved WordOperation, which replaces
            // conditionalToken.
            if(operationType.ToLowerInvariant() == "expression")
            {
                return (ServiceLocator.ResolveDependency(typeof(WordOperation)) as IMigrateOperation).Migrate(operationNavigator, tokenCreateInformation, out conditionalToken);
            }

            var operationalTypes = this.GetOperatorType(operationType);
            if (operationalTypes == null)
            {
                // Callers must accept a null token when Operation is empty.
                return null;
            }

            var tokenNode = TokenFactory.Create(TokenTypes.BoolAssignmentOperator, tokenCreateInformation);
            var boolAssignmentToken = (BoolAssignmentOperatorToken)tokenNode.Token;

            boolAssignmentToken.SelectedOperatorType = operationalTypes.Value;

            // Value
            var tokenNodeBool = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation, true);

            // Passing false builds the assigned target and true builds the value; slot 0 is the
            // left side and slot 1 the value.
            var leftTokenNode = ValueTokenHelper.CreateTokenNode(operationNavigator, tokenCreateInformation, false);
            if (leftTokenNode != null && tokenNode.Children.ElementAtOrDefault(0) != null)
            {
                tokenNode.Children[0] = leftTokenNode;
            }

            if (tokenNodeBool != null && tokenNode.Children.ElementAtOrDefault(1) != null)
            {
                tokenNode.Children[1] = tokenNodeBool;
            }

            return tokenNode;
        }

        /// <summary>
        /// Migrates the data display.
        /// </summary>
        /// <param name="operationNavigator">The operation navigator.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <returns>Token Node.</returns>
        private TokenNode MigrateDataDisplay(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            // Create data display input mode change token with the default value.
            var tokenNode = TokenFactory.Create(TokenTypes.DataDisplayOperator, tokenCreateInformation);

            var displayInputModeChangeToken = (DataDisplayInputModeChangeOperatorToken)tokenNode.Token;

            var targetName = operationNavigator.GetStringValueFromProperty("TargetName");
            if (!string.IsNullOrEmpty(targetName))
            {
                var segments = targetName.Split('.');

                // Only the last dotted segment is kept. For example, "Screen1.Group.Display3"
                // gives "Display3", and a name without dots is kept whole.
                displayInputModeChangeToken.SelectedObjectName = segments[segments.Length - 1];
            }

            return tokenNode;
        }
        #endregion
    }
}
