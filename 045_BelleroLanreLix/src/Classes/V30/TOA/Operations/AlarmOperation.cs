/*
 * Converts an alarm operation read from the source XML into an alarm operator token node. Migrate
 * first builds the optional interlock condition through the inherited MigrateInterlock. It then
 * dispatches on TargetType: "spreadsheet" gives an alarm summary operator token, "group" or "all"
 * gives an alarm group operator token, and any other value throws. Both builders follow the same
 * steps: create the token through TokenFactory, map Operation to an AlarmConditionTypes value,
 * fill in the object name, and read ShowAgain only when the condition is SetHideFlag.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class AlarmOperation : BaseOperation, IMigrateOperation
    {
        /// <summary>
        /// The interlock condition comes back through the out parameter, separate from the returned
        /// alarm token, so the caller receives both.
        /// </summary>
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation,
            out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            //Determine if token node is resulting from an alarm table manipulation or an group manipulation.
            var targetType = operationNavigator.GetStringValueFromProperty("TargetType");
            // The value is lowered before matching, so "Group", "ALL" and "SpreadSheet" all take
            // their branches.
            switch (targetType.ToLower())
            {
                case "spreadsheet":
                    return GetAlarmSummaryTokenNode(operationNavigator, tokenCreateInformation);

                case "group":
                case "all":
                    return GetAlarmGroupOperatorTokenNode(operationNavigator, tokenCreateInformation);

                default:
                    // Every other target type, including an empty one, stops migration of this
                    // operation with an exception.
                    throw new InvalidOperationException("Invalid target type");
            }
        }

        /// <summary>
        /// Matching is case-insensitive. A null or empty value throws, and any unrecognised
        /// non-empty value, for example "hide", falls to SetHideFlag, which then makes the caller
        /// read ShowAgain.
        /// </summary>
        private AlarmConditionTypes GetAlarmConditionTypes(string operation)
        {
            if (string.IsNullOrEmpty(operation))
                throw new ArgumentNullException(nameof(operation));

            switch (operation.ToLower())
            {
                case "ack":
                    return AlarmConditionTypes.Acknowledge;
                case "delete":
                    return AlarmConditionTypes.Delete;
                case "showhidden":
                    return AlarmConditionTypes.ResetHideFlag;
                case "deletehidden":
                    return AlarmConditionTypes.DeleteHiddenLog;
                case "resetactive":
                    return AlarmConditionTypes.ResetCounter;
                default:
                    return AlarmConditionTypes.SetHideFlag;
            }
        }

        private TokenNode GetAlarmGroupOperatorTokenNode(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            // The node comes from the factory and its Token is cast to the concrete type, so the
            // factory must return an AlarmGroupOperatorToken for this token type or the cast
            // throws.
            var alarmGroupOperatorTokenNode = TokenFactory.Create(TokenTypes.AlarmGroupOperator, tokenCreateInformation);
            var alarmGroupOperatorToken = (AlarmGroupOperatorToken)alarmGroupOperatorTokenNode.Token;
            alarmGroupOperatorToken.SelectedCondition =
                GetAlarmConditionTypes(operationNavigator.GetStringValueFromProperty("Operation"));
            // A non-empty TargetName takes precedence. Only the exact text "SystemError" is
            // renamed to "SystemErrorGroup", and every other name is kept unchanged.
            if (!string.IsNullOrEmpty(operationNavigator.GetStringValueFromProperty("TargetName")))
            {
                var targetName = operationNavigator.GetStringValueFromProperty("TargetName");
                alarmGroupOperatorToken.SelectedObjectName = targetName.Equals("SystemError") ? "SystemErrorGroup" : targetName;
            }
            else if (operationNavigator.GetStringValueFromProperty("TargetType").Equals("all",
                StringComparison.OrdinalIgnoreCase))
            {
                // This branch runs only when TargetName is empty and TargetType is "all" in any
                // case. The TargetType text is used as written, so "All" stays "All". With an
                // empty name and target "group", the object name keeps whatever the factory set.
                alarmGroupOperatorToken.SelectedObjectName =
                    operationNavigator.GetStringValueFromProperty("TargetType");
            }

            // The hide-flag type matters only for SetHideFlag, so ShowAgain is read only then; an empty
            // ShowAgain throws.
            if (alarmGroupOperatorToken.SelectedCondition == AlarmConditionTypes.SetHideFlag)
            {
                alarmGroupOperatorToken.SelectedSetHideFlagType =
                    GetAlarmSetHideFlagType(operationNavigator.GetStringValueFromProperty("ShowAgain"));
            }

            return alarmGroupOperatorTokenNode;
        }

        /// <summary>
        /// "nextalarm" (any case) maps to NextAlarm; every other non-empty value maps to
        /// Manual.
        /// </summary>
        private AlarmSetHideFlagType GetAlarmSetHideFlagType(string showAgain)
        {
            if (string.IsNullOrEmpty(showAgain))
                throw new ArgumentNullException(nameof(showAgain));

            switch (showAgain.ToLower())
            {
                case "nextalarm":
                    return AlarmSetHideFlagType.NextAlarm;
                default:
                    return AlarmSetHideFlagType.Manual;
            }
        }

        /// <summary>
        /// Mirrors the group builder, except that the object name is the last dot-separated segment
        /// of TargetName, so "Screen1.AlarmTable" becomes "AlarmTable" and a name without dots is
        /// kept whole. There is no SystemError renaming and no "all" handling here.
        /// </summary>
        private TokenNode GetAlarmSummaryTokenNode(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            var alarmSummaryNode = TokenFactory.Create(TokenTypes.AlarmSummaryOperator, tokenCreateInformation);
            var alarmSummaryToken = (AlarmSummaryOperatorToken)alarmSummaryNode.Token;
            alarmSummaryToken.SelectedCondition =
                GetAlarmConditionTypes(operationNavigator.GetStringValueFromProperty("Operation"));
            if (!string.IsNullOrEmpty(operationNavigator.GetStringValueFromProperty("TargetName")))
            {
                alarmSummaryToken.SelectedObjectName =
                    operationNavigator.GetStringValueFromProperty("TargetName").Split('.').Last();
            }

            // As in the group builder, ShowAgain is consulted only for SetHideFlag, and an empty
            // ShowAgain throws there.
            if (alarmSummaryToken.SelectedCondition == AlarmConditionTypes.SetHideFlag)
            {
                alarmSummaryToken.SelectedSetHideFlagType =
                    GetAlarmSetHideFlagType(operationNavigator.GetStringValueFromProperty("ShowAgain"));
            }

            return alarmSummaryNode;
        }
    }
}
