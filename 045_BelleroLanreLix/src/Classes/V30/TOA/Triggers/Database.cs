/*
 * Converts one alarm-database trigger element from an XML project into a TOA token tree. Migrate
 * scans the trigger's Criteria entries for the first one whose Column is Group Name, Alarm
 * Severity or TargetVariable, and that column chooses between an alarm-occurrence token and an
 * alarm-status-change token. Both builders create the token through TokenFactory with the current
 * screen and the project's target service. They then copy the trigger's name and its criteria
 * values onto it, using fixed defaults where a criterion is absent.
 */
namespace Bellero.LanreLix.Classes.V30.TOA.Triggers
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.XPath;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
    using Bellero.LanreLix.Classes.V30.Model;
    using Bellero.LanreLix.Interfaces.V30;

    internal class Database : IMigrateTrigger
    {
        #region Fields

        /// <summary>
        /// Used to reach the project's target service, which each built token receives as its
        /// external accessor.
        /// </summary>
        private IDomainLayer _domainLayer;

        #endregion

        #region Constructors and Destructors

        public Database(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Criteria order decides the result. With a Status criterion, then TargetVariable, then
        /// Group Name, the first match is TargetVariable, so a status-change token is built. Any
        /// other column text yields null and no token.
        /// </summary>
        public TokenNode Migrate(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            // The // step searches every depth below the Criteria property, so nested Criteria
            // entries also count.
            var criteria = triggerNavigator.Select("Property[@ID='Criteria']//Criteria").Cast<XPathNavigator>()
                .FirstOrDefault(x =>
                                {
                                    var columnName =
                                        x.SelectSingleNode("Property[@ID='Column']").Value;
                                    return columnName == "Group Name" || columnName == "TargetVariable" ||
                                           columnName == "Alarm Severity";
                                });

            var column = criteria.GetStringValueFromProperty("Column");
            switch (column)
            {
                case "Group Name":
                case "Alarm Severity":
                    return CreateAlarmOccurrenceTrigger(triggerNavigator, currentScreen, column);
                case "TargetVariable":
                    return CreateAlarmStatusChangeTrigger(triggerNavigator, currentScreen);
                default:
                    return null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// columnName is the column Migrate matched, and it decides whether a missing Group Name
        /// criterion is tolerated.
        /// </summary>
        private TokenNode CreateAlarmOccurrenceTrigger(XPathNavigator triggerNavigator, IScreenModel currentScreen, string columnName)
        {
            var tokenCreateInformation = new TokenCreateInformation
                                             {
                                                 CurrentScreen = currentScreen,
                                                 ExternalAccessor = _domainLayer.ProjectService.TargetService,
                                             };
            var tokenNode = TokenFactory.Create(TokenTypes.AlarmOccurrenceTrigger, tokenCreateInformation);
            var token = (AlarmOccurrenceTriggerToken)tokenNode.Token;
            token.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");

            // All is kept only when the matched column is Alarm Severity and there is no Group
            // Name Data node. Every other path reads that Data value.
            var value = "All";
            var groupNameNode = triggerNavigator.SelectSingleNode(
                "Property[@ID='Criteria']//Criteria[Property[@ID='Column']='Group Name']/Property[@ID='Data']");
            if (columnName != "Alarm Severity" || groupNameNode != null)
            {
                value = groupNameNode.Value;
            }

            // A value of [Undefined] leaves SelectedObjectName as the factory set it.
            if (!value.Equals("[Undefined]"))
            {
                token.SelectedObjectName = value;
            }

            var severityCriteriaNode = triggerNavigator.SelectSingleNode("Property[@ID='Criteria']//Criteria[Property[@ID='Column']='Alarm Severity']");

            // Without a severity criterion, the token fires on any occurrence at severity 1.
            if (severityCriteriaNode == null)
            {
                token.SeverityValue = 1;
                token.SelectedCondition = "When Occur";
            }
            else
            {
                token.SeverityValue = severityCriteriaNode.GetIntValueFromProperty("Data");

                var condition = severityCriteriaNode.GetStringValueFromProperty("Condition");
                // Only GTE and LTE keep their meaning, and any other code, such as EQ or GT,
                // becomes ==. For example, Data 3 with GTE gives severity 3 and the condition >=.
                switch (condition)
                {
                    case "GTE":
                        token.SelectedCondition = ">=";
                        break;
                    case "LTE":
                        token.SelectedCondition = "<=";
                        break;
                    default:
                        token.SelectedCondition = "==";
                        break;
                }
            }

            return tokenNode;
        }

        /// <summary>
        /// Reads the optional Status, Type and TargetVariable criteria, each found by its Column
        /// text, and fills in defaults where Status or Type is absent.
        /// </summary>
        private TokenNode CreateAlarmStatusChangeTrigger(XPathNavigator triggerNavigator, IScreenModel currentScreen)
        {
            var tokenCreateInformation = new TokenCreateInformation
                                             {
                                                 CurrentScreen = currentScreen,
                                                 ExternalAccessor = _domainLayer.ProjectService.TargetService,
                                             };

            var tokenNode = TokenFactory.Create(TokenTypes.AlarmStatusChangeTrigger, tokenCreateInformation);
            var token = (AlarmStatusChangeTriggerToken)tokenNode.Token;
            token.ScriptName = triggerNavigator.GetStringValueFromProperty("Name");

            var conditionTypeNode = triggerNavigator.SelectSingleNode("Property[@ID='Criteria']//Criteria[Property[@ID='Column']='Status']/Property[@ID='Data']");

            // The Status Data text is copied unchanged, with no code mapping.
            token.SelectedCondition = conditionTypeNode != null ? conditionTypeNode.Value : "Change any status";

            var alarmCategoryNode = triggerNavigator.SelectSingleNode("Property[@ID='Criteria']//Criteria[Property[@ID='Column']='Type']/Property[@ID='Data']");
            // A missing Type criterion means any category, which the token cannot hold, so Hi is
            // stored and an information entry is logged.
            if (alarmCategoryNode == null)
            {
                token.SelectedCategory = AlarmType.Hi;
                global::LanreLix.FileLogger.Log(EventLogEntryType.Information, "Any Category is not supported in 3.0.Setting Default Category to Hi");
            }
            else
            {
                AlarmType alarmType;
                // If the Data text names no AlarmType member, TryParse leaves alarmType at its
                // default value, and that value is stored.
                Enum.TryParse(triggerNavigator.SelectSingleNode("Property[@ID='Criteria']//Criteria[Property[@ID='Column']='Type']/Property[@ID='Data']").Value, out alarmType);
                token.SelectedCategory = alarmType;
            }

            var variableNode = triggerNavigator.SelectNode("Property[@ID='Criteria']//Criteria[Property[@ID='Column']='TargetVariable']/Property[@ID='Data']");
            var targetVariableTokenNode = ValueTokenHelper.CreateVariableValueToken(variableNode, tokenCreateInformation);

            // The variable token replaces the factory's first child only when both exist;
            // otherwise the factory's child stays.
            if (targetVariableTokenNode != null && tokenNode.Children.ElementAtOrDefault(0) != null)
            {
                tokenNode.Children[0] = targetVariableTokenNode;
            }

            return tokenNode;
        }

        #endregion
    }
}
