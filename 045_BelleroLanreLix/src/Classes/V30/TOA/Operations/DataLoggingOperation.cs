/*
 * Converts a legacy data-logging operation into either a record-logging operator token or an
 * export operator token, chosen by the lowercased Operation property. Migrate always migrates the
 * interlock first, then dispatches. Operations that have no counterpart produce a null node
 * instead of a token, so callers must accept null. GetRecordLoggingTokenNode is internal static so
 * it can build a record-logging node from a plain operation string and source name without a
 * navigator.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using System.Diagnostics;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class DataLoggingOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            // Lowercasing here makes the case labels match any casing, for example
            // "RecordLogging".
            string operation = operationNavigator.GetStringValueFromProperty("Operation").ToLower();
            switch (operation)
            {
                case "recordlogging":
                // "start" reaches GetDataLoggingOperations, which logs it and yields null. "end"
                // is not listed, so it falls to the default and returns null without a log entry.
                case "start":
                    {
                        return GetRecordLoggingTokenNode(tokenCreateInformation,
                             operation,
                             operationNavigator.GetStringValueFromProperty("Source"));
                    }
                case "export":
                case "exportnew":
                    return this.GetExportDataLoggingOperatorTokenNode(operationNavigator,
                        tokenCreateInformation);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The node is created before the operation is checked, so when the operation maps to
        /// nothing the new node is dropped and null is returned.
        /// </summary>
        internal static TokenNode GetRecordLoggingTokenNode(ITokenCreateInformation tokenCreateInformation,
            string operation, string source)
        {
            TokenNode dataLoggingOperatorTokenNode = TokenFactory.Create(TokenTypes.DataLoggingOperator,
                tokenCreateInformation);
            DataLoggingOperatorToken dataLoggingOperatorToken =
                (DataLoggingOperatorToken)dataLoggingOperatorTokenNode.Token;

            var dataLoggingOperations =
                GetDataLoggingOperations(operation);
            if (!dataLoggingOperations.HasValue)
            {
                return null;
            }

            dataLoggingOperatorToken.SelectedOperation = dataLoggingOperations.Value;
            dataLoggingOperatorToken.SelectedObjectName =
                source;

            return dataLoggingOperatorTokenNode;
        }

        /// <summary>
        /// Matching is case-insensitive. "recordlogging" maps to RecordLogging, and "start" or
        /// "end" write an Information log entry and return null. Any other non-empty string throws
        /// InvalidOperationException, and a null or empty one throws ArgumentNullException.
        /// </summary>
        private static DataLoggingOperations? GetDataLoggingOperations(string operation)
        {
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            switch (operation.ToLower())
            {
                case "recordlogging":
                    return DataLoggingOperations.RecordLogging;
                case "start":
                case "end":
                    Helper.Log(EventLogEntryType.Information, "Start/End data logging operation not yet implemented in 3.0.");
                    return null;
                default:
                    throw new InvalidOperationException("Invalid operation type");
            }

        }

        private TokenNode GetExportDataLoggingOperatorTokenNode(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode exportLogDataToken = TokenFactory.Create(TokenTypes.ExportDataLoggingOperator,
                tokenCreateInformation);
            ExportLogDataOperatorToken dataLoggingOperatorToken =
                (ExportLogDataOperatorToken)exportLogDataToken.Token;

            dataLoggingOperatorToken.EnableAppend =
                operationNavigator.GetBooleanValueFromProperty("AppendFile");
            // This comparison is case-sensitive and uses the raw Operation value. "ExportNew" sets
            // IsLatest, while "exportnew" is still routed here by the lowercased switch but leaves
            // IsLatest false.
            dataLoggingOperatorToken.IsLatest =
                operationNavigator.GetStringValueFromProperty("Operation")
                    .Equals("ExportNew");
            dataLoggingOperatorToken.SelectedObjectName =
                operationNavigator.GetStringValueFromProperty("Source");

            return exportLogDataToken;
        }
    }
}
