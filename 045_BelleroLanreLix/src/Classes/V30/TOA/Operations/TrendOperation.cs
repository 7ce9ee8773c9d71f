/*
 * Converts a trend operation into a trend graph operator token. The object name is the last
 * dot-separated segment of TargetName. ObjectType selects the operation: a mode change, moving the
 * cursor to a newer or older data point, or moving the time window by a frequency and unit. Source
 * supplies the count or frequency as an integer.
 */
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using LanreLix;
using System;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class TrendOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);
            return MigrateTrendMode(operationNavigator, tokenCreateInformation);
        }

        private TokenNode MigrateTrendMode(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            var trendModeNode = TokenFactory.Create(TokenTypes.TrendGraphOperator, tokenCreateInformation);
            var changeTrendOperatorToken = (TrendGraphOperatorToken)trendModeNode.Token;
            var trendName = operationNavigator.GetStringValueFromProperty("TargetName");
            
            if (!string.IsNullOrEmpty(trendName))
            {
                // For example, "Screen1.Trend1" gives "Trend1", and a name without dots is kept
                // whole. An empty name leaves the factory's default.
                var nameTokens = trendName.Split('.');
                changeTrendOperatorToken.SelectedObjectName = nameTokens[nameTokens.Length - 1];
            }

            // Matching is case-sensitive. An unmatched ObjectType leaves the operation, data
            // point, frequency and unit as the factory set them.
            switch (operationNavigator.GetStringValueFromProperty("ObjectType"))
            {
                case "Mode":
                    changeTrendOperatorToken.SelectedOperation = TrendGraphOperations.ModeChange;
                    break;
                case "CursorPositionNew":
                    changeTrendOperatorToken.SelectedOperation = TrendGraphOperations.NewDataPoint;
                    // Source is read as an integer data point for both cursor moves.
                    changeTrendOperatorToken.DataPoint = operationNavigator.GetIntValueFromProperty("Source");
                    break;
                case "CursorPositionPast":
                    changeTrendOperatorToken.SelectedOperation = TrendGraphOperations.PastDataPoint;
                    changeTrendOperatorToken.DataPoint = operationNavigator.GetIntValueFromProperty("Source");
                    break;
                case "MovePastTime":
                    changeTrendOperatorToken.SelectedOperation = TrendGraphOperations.PastTime;
                    changeTrendOperatorToken.Frequency = operationNavigator.GetIntValueFromProperty("Source");
                    // Unit is mirrored by subtracting it from 3, so source unit 0 becomes
                    // FrequencyUnits value 3 and unit 3 becomes value 0. The cast itself does not
                    // check that the result is a defined member.
                    changeTrendOperatorToken.SelectedUnit = (FrequencyUnits)(3 - operationNavigator.GetIntValueFromProperty("Unit"));
                    break;
                case "MoveNewTime":
                    changeTrendOperatorToken.SelectedOperation = TrendGraphOperations.NewTime;
                    changeTrendOperatorToken.Frequency = operationNavigator.GetIntValueFromProperty("Source");
                    // Uses the same mirrored unit mapping as the past-time case.
                    changeTrendOperatorToken.SelectedUnit = (FrequencyUnits)(3 - operationNavigator.GetIntValueFromProperty("Unit"));
                    break;
            }


            return trendModeNode;
        }
    }
}
