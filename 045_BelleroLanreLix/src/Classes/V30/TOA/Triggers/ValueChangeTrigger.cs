/*
 * Converts a value-change trigger element from an XML project into a TOA trigger token whose first
 * child is the watched value. Migrate skips system triggers and picks a builder by the Condition
 * property: empty gives a plain value-change trigger, Input gives a user-input trigger, and any
 * other code gives a condition trigger. A condition trigger's operators and level constants come
 * from the element. TryParseBindingDataType and GetLevelValueMapping prepare the level constants,
 * and a level that does not parse makes the migration return null. CreateResultOfOperationTrigger
 * separately builds a value-change trigger plus an If token that tests the variable against true
 * or false.
 */
namespace Bellero.LanreLix.Classes.V30.TOA.Triggers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.XPath;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
    using Bellero.LanreLix.Classes.V30.Model;
    using Bellero.LanreLix.Common;
    using Bellero.LanreLix.Interfaces.V30;

    internal partial class ValueChangeTrigger : IMigrateTriggerConditional, IMigrateTrigger
    {
        #region Static Fields

        /// <summary>
        /// Maps the project's comparison codes to TOA operator text; GetConditionType holds the
        /// same six pairs.
        /// </summary>
        private static readonly IDictionary<string, string> OperatorMappings = new Dictionary<string, string>
                                                                                   {
                                                                                       { "GT", ">" }, 
                                                                                       { "GTE", ">=" }, 
                                                                                       { "LT", "<" }, 
                                                                                       { "LTE", "<=" }, 
                                                                                       { "EQ", "==" }, 
                                                                                       { "NEQ", "!=" }
                                                                                   };

        #endregion

        #region Fields

        /// <summary>
        /// Used only to reach the project's target service for each token's creation information.
        /// </summary>
        private readonly IDomainLayer _domainLayer;

        #endregion

        #region Constructors and Destructors

        public ValueChangeTrigger(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Builds a value-change trigger on variableName and, through conditionToken, an If token
        /// whose second child compares the same variable with a boolean constant. An eventType of
        /// Success gives the test variable == True, and any other text gives variable == False.
        /// </summary>
        public TokenNode CreateResultOfOperationTrigger(string variableName, IScreenModel currentScreen, out TokenNode conditionToken, string eventType)
        {
            var tokenCreateInformation = new TokenCreateInformation
                                                                   {
                                                                       CurrentScreen = currentScreen,
                                                                       ExternalAccessor = _domainLayer.ProjectService.TargetService,
                                                                   };

            var tokenNodeTrigger = TokenFactory.Create(TokenTypes.ValueChangeTrigger, tokenCreateInformation);
            var variableValueTokenNode = ValueTokenHelper.CreateVariableValueToken(new ValueTokenHelper.BindingValues { Object = variableName }, tokenCreateInformation);

            if (variableValueTokenNode != null && tokenNodeTrigger.Children.ElementAtOrDefault(0) != null)
            {
                tokenNodeTrigger.Children[0] = variableValueTokenNode;
            }

            conditionToken = TokenFactory.CreateIfToken(tokenCreateInformation);
            var comparisonTokenNode = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);
            var comparisonToken = (ComparisonOperatorToken)comparisonTokenNode.Token;
            comparisonToken.SelectedOperatorType = ComparisonType.Equal;
            // A second variable token is built for the comparison, so the trigger and the If token
            // each hold their own node.
            var variableStatusValueToken = ValueTokenHelper.CreateVariableValueToken(new ValueTokenHelper.BindingValues { Object = variableName }, tokenCreateInformation);
            var constantNodeForBool = TokenFactory.Create(TokenTypes.Constant, tokenCreateInformation);
            var constantTokenBool = (ConstantToken)constantNodeForBool.Token;
            // bool.ToString yields True or False with a capital first letter.
            constantTokenBool.Value = (eventType == "Success" ? true : false).ToString();
            // Comparison children 0 and 1 and If child 1 are written without checks, so the
            // factory must create those children.
            comparisonTokenNode.Children[0] = variableStatusValueToken;
            comparisonTokenNode.Children[1] = constantNodeForBool;
            conditionToken.Children[1] = comparisonTokenNode;
            return tokenNodeTrigger;
        }

        /// <summary>
        /// The three-argument form always leaves conditionToken null, so discarding it loses
        /// nothing.
        /// </summary>
        public TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            TokenNode originalConditionToken;
            return Migrate(triggerNavigator, currentScreen, out originalConditionToken);
        }

        public TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen, out TokenNode conditionToken)
        {
            conditionToken = null;
            // An IsSystem value of 1 stops the method with null and no token built.
            var isSystem = triggerNavigator.GetIntValueFromProperty("IsSystem");
            if (isSystem == 1)
            {
                return null;
            }

            var tokenCreateInformation = new TokenCreateInformation
                                                                   {
                                                                       CurrentScreen = currentScreen,
                                                                       ExternalAccessor = _domainLayer.ProjectService.TargetService,
                                                                   };
            TokenNode tokenNodeTrigger = null;

            var condition = triggerNavigator.GetStringValueFromProperty("Condition");

            // A null or empty Condition gives a value-change trigger, and Input in any letter case
            // gives a user-input trigger. Any other text, including unknown codes, goes to the
            // condition builder.
            if (string.IsNullOrEmpty(condition))
            {
                tokenNodeTrigger = CreateValueChangeTriggerToken(triggerNavigator, tokenCreateInformation);
            }
            else if (condition.Equals("Input", StringComparison.OrdinalIgnoreCase))
            {
                tokenNodeTrigger = CreateVariableUserInputChangeTrigger(triggerNavigator, tokenCreateInformation);
            }
            else
            {
                tokenNodeTrigger = CreateConditionTriggerToken(triggerNavigator, tokenCreateInformation);
            }

            TokenNode variableValueTokenNode = null;
            // Only these three source types get a bound value token; for any other type, the
            // factory's first child stays in place.
            var variableType = triggerNavigator.GetStringValueFromProperty("SourceType");
            if (variableType == "Variable" || variableType == "GraphicalObject" || variableType == "Target")
            {
                variableValueTokenNode = ValueTokenHelper.CreateTokenNode(triggerNavigator, tokenCreateInformation, true);
            }

            // tokenNodeTrigger is null when the condition builder rejected a level, and that null
            // is returned unchanged.
            if (tokenNodeTrigger != null && variableValueTokenNode != null && tokenNodeTrigger.Children.ElementAtOrDefault(0) != null)
            {
                tokenNodeTrigger.Children[0] = variableValueTokenNode;
            }

            return tokenNodeTrigger;
        }

        /// <summary>
        /// Sets the deadband and hold-delay options first. A RangeValue node under Level then gives
        /// a range test that sets both operators and both constants; otherwise a single comparison
        /// sets only the right operator and constant. Returns null when a level does not parse for
        /// a DINT binding.
        /// </summary>
        private TokenNode CreateConditionTriggerToken(XPathNavigator triggerNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            var tokenNodeTrigger = TokenFactory.Create(TokenTypes.ConditionTrigger, tokenCreateInformation);
            var conditionTriggerToken = (ConditionTriggerToken)tokenNodeTrigger.Token;

            var deadBand = triggerNavigator.GetNullableIntValueFromProperty("Deadband");
            // A missing or zero deadband leaves IsDeadBand and DeadBandValue untouched.
            if (deadBand != null && deadBand.Value != 0)
            {
                conditionTriggerToken.IsDeadBand = true;
                conditionTriggerToken.DeadBandValue = deadBand.Value;
            }

            conditionTriggerToken.IsHoldDelay = triggerNavigator.GetBooleanValueFromProperty("KeepTimeEnabled");
            // KeepTime is read only when the hold delay is enabled.
            if (conditionTriggerToken.IsHoldDelay)
            {
                conditionTriggerToken.HoldDelayValue = triggerNavigator.GetIntValueFromProperty("KeepTime");
            }

            conditionTriggerToken.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");

            if (triggerNavigator.SelectNode("{Level}/RangeValue") != null)
            {
                var rangeValueNavigator = triggerNavigator.SelectNode("{Level}/RangeValue");

                // The HighCondition code alone sets both operators. For example, GTE gives left <=
                // and right >=, and LT gives left < and right <.
                var lowCondition = rangeValueNavigator.GetStringValueFromProperty("HighCondition");
                conditionTriggerToken.LeftSelectedOperatorType = GetLeftSideConditionType(lowCondition);
                conditionTriggerToken.RightSelectedOperatorType = GetConditionType(lowCondition);

                var bindingDataType = triggerNavigator.GetStringValueFromProperty("BindingDataType");
                // Level texts pass through GetLevelValueMapping before parsing, so =10 becomes 10
                // and TRUE becomes true.
                var lowLevel = GetLevelValueMapping(rangeValueNavigator.GetStringValueFromProperty("LowLevel"));
                var highLevel = GetLevelValueMapping(rangeValueNavigator.GetStringValueFromProperty("HighLevel"));

                string dataType = string.Empty;
                string lowDataType;

                // Both levels must parse; if either level needs REAL, REAL is used for both
                // constants, so low "5" with high "5.5" gives REAL for both.
                if (!TryParseBindingDataType(bindingDataType, lowLevel, out lowDataType) || !TryParseBindingDataType(bindingDataType, highLevel, out dataType))
                {
                    return null;
                }

                if (lowDataType == "REAL")
                {
                    dataType = lowDataType;
                }

                // Child 1 holds the low constant and child 2 the high constant; a missing child is
                // left unchanged.
                if (tokenNodeTrigger.Children.ElementAtOrDefault(1) != null)
                {
                    tokenNodeTrigger.Children[1] = ValueTokenHelper.CreateConstantToken(dataType, new ValueTokenHelper.BindingValues { Object = lowLevel }, tokenCreateInformation);
                }

                if (tokenNodeTrigger.Children.ElementAtOrDefault(2) != null)
                {
                    tokenNodeTrigger.Children[2] = ValueTokenHelper.CreateConstantToken(dataType, new ValueTokenHelper.BindingValues { Object = highLevel }, tokenCreateInformation);
                }
            }
            else
            {
                string dataTypeToServe;
                var levelValue = GetLevelValueMapping(triggerNavigator.GetStringValueFromProperty("Level"));

                var bindingDataType = triggerNavigator.GetStringValueFromProperty("BindingDataType");
                if (!TryParseBindingDataType(bindingDataType, levelValue, out dataTypeToServe))
                {
                    return null;
                }

                // Here Condition is neither empty nor Input, and an unknown code yields an empty
                // operator string.
                var conditionType = GetConditionType(triggerNavigator.GetStringValueFromProperty("Condition"));
                conditionTriggerToken.RightSelectedOperatorType = conditionType;

                // Only the right-hand constant is set, and child 1 keeps what the factory made.
                if (tokenNodeTrigger.Children.ElementAtOrDefault(2) != null)
                {
                    tokenNodeTrigger.Children[2] = ValueTokenHelper.CreateConstantToken(dataTypeToServe, new ValueTokenHelper.BindingValues { Object = levelValue }, tokenCreateInformation);
                }
            }

            return tokenNodeTrigger;
        }

        /// <summary>
        /// Copies only the name; Migrate attaches the watched value as child 0 afterwards.
        /// </summary>
        private TokenNode CreateVariableUserInputChangeTrigger(XPathNavigator triggerNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            var tokenNodeTrigger = TokenFactory.Create(TokenTypes.VariableUserInputChangeTrigger, tokenCreateInformation);
            ((VariableUserInputChangeTriggerToken)tokenNodeTrigger.Token).ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            return tokenNodeTrigger;
        }

        /// <summary>
        /// Copies the hold delay and name; Migrate attaches the watched value as child 0
        /// afterwards.
        /// </summary>
        private TokenNode CreateValueChangeTriggerToken(XPathNavigator triggerNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            var tokenNodeTrigger = TokenFactory.Create(TokenTypes.ValueChangeTrigger, tokenCreateInformation);
            var valueChangeEventToken = (ValueChangeTriggerToken)tokenNodeTrigger.Token;

            valueChangeEventToken.IsHoldDelay = triggerNavigator.GetBooleanValueFromProperty("KeepTimeEnabled");
            if (valueChangeEventToken.IsHoldDelay)
            {
                valueChangeEventToken.HoldDelayValue = triggerNavigator.GetIntValueFromProperty("KeepTime");
            }

            valueChangeEventToken.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");
            return tokenNodeTrigger;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Translates a comparison code to operator text. Unknown codes, and codes in another
        /// letter case, give an empty string.
        /// </summary>
        private string GetConditionType(string condition)
        {
            switch (condition)
            {
                case "LT":
                    return "<";
                case "LTE":
                    return "<=";
                case "GT":
                    return ">";
                case "GTE":
                    return ">=";
                case "EQ":
                    return "==";
                case "NEQ":
                    return "!=";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives the left-side operator of a range. Strictness follows the code, but the direction
        /// is always less-than, so GT and LT both give &lt; and GTE and LTE both give &lt;=. EQ,
        /// NEQ and any other code give an empty string.
        /// </summary>
        private string GetLeftSideConditionType(string condition)
        {
            switch (condition)
            {
                case "GT":
                case "LT":
                    return "<";
                case "GTE":
                case "LTE":
                    return "<=";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Removes every = from a level, logging each time one is found, then lowercases the exact
        /// texts TRUE and FALSE. Other values, such as True or 3.5, pass through unchanged. For
        /// example, =FALSE becomes false.
        /// </summary>
        private string GetLevelValueMapping(string levelValue)
        {
            if (levelValue.Contains('='))
            {
                Helper.Log(EventLogEntryType.Information, "Level Value contains invalid '=' character and has been removed to avoid data loss");
                levelValue = levelValue.Replace("=", "");
            }

            switch (levelValue)
            {
                case "FALSE":
                    return "false";
                case "TRUE":
                    return "true";
                default:
                    return levelValue;
            }
        }

        private string GetSimpleMemberTokenTypePrefix(string type, string path)
        {
            switch (type)
            {
                case "Variable":
                    return path;
                case "Target":
                    return "@target";
                case "GraphicalObject":
                    return "@screen." + path;
                default:
                    return "@" + type.ToLower() + "." + path;
            }
        }

        /// <summary>
        /// Only a DINT binding, in any letter case, checks the value. An integer keeps DINT, a
        /// number with a fraction switches to REAL, and anything else is logged and rejected. Other
        /// binding types return true, with dataType equal to the input. For example, DINT with 7
        /// gives DINT, with 7.5 gives REAL, and with abc gives false.
        /// </summary>
        private bool TryParseBindingDataType(string bindingDataType, string bindingValue, out string dataType)
        {
            dataType = bindingDataType;
            if (bindingDataType.ToUpper().Equals("DINT", StringComparison.InvariantCultureIgnoreCase))
            {
                int intValue;
                // int.TryParse and float.TryParse here use the current culture, so the accepted
                // decimal separator follows it.
                if (int.TryParse(bindingValue, out intValue))
                {
                    dataType = "DINT";
                    return true;
                }

                float floatValue;
                if (float.TryParse(bindingValue, out floatValue))
                {
                    dataType = "REAL";
                    return true;
                }
                var message = "Condition data contains invalid characters : '" + bindingValue + "'. This trigger will not be migrated";
                global::LanreLix.FileLogger.Log(EventLogEntryType.Information, message);
                // A false result makes the condition builder return null, so the whole trigger is
                // dropped.
                return false;
            }
            return true;
        }

        #endregion
    }
}
