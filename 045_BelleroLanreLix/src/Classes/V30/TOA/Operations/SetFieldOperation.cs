/*
 * Converts a legacy set-field operation into a language-change, picture-change or value-change
 * token node, chosen by the lowercased Field property. Migrate migrates the interlock first. Value
 * changes, and other fields whose ValueDataType is date_and_time or DWORD, are handed whole to a
 * new WordOperation. Any other field returns null.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using System;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class SetFieldOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            // ToLowerInvariant keeps the match independent of the current culture.
            string field = operationNavigator.GetStringValueFromProperty("Field").ToLowerInvariant();

            switch (field)
            {
                case "userlanguageid":
                    return this.GetLanguageOperationTokenNode(operationNavigator, tokenCreateInformation);
                case "changeimageoperation":
                    return this.GetImageChangeTokenNode(operationNavigator, tokenCreateInformation);
                case "value":
                    // On this path conditionalToken is overwritten by the out value from
                    // WordOperation.Migrate, replacing the one assigned above.
                    return this.GetValueChangeTokenNode(operationNavigator, tokenCreateInformation, out conditionalToken);
                default:
                    string valueDataType = operationNavigator.GetStringValueFromProperty("ValueDataType");
                    // Both data type names are compared ignoring case, so "dword" also qualifies.
                    if (valueDataType.Equals("date_and_time", StringComparison.InvariantCultureIgnoreCase) || valueDataType.Equals("DWORD", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return GetValueChangeTokenNode(operationNavigator, tokenCreateInformation, out conditionalToken);
                    }

                    return null;
            }
        }

        private TokenNode GetImageChangeTokenNode(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode imageChangeOperationToken = TokenFactory.Create(TokenTypes.ChangePictureDisplayOperator,
                tokenCreateInformation);
            var picturechangeToken =
                (PictureDisplayChangeOperatorToken)imageChangeOperationToken.Token;

            // Value 1 selects Image and 2 selects Animation. Any other number leaves the operation
            // the factory set.
            PictureDisplayOperations? pictureOperation =
                GetPictureDisplayOperations(operationNavigator.GetIntValueFromProperty("Value"));
            if (pictureOperation.HasValue)
            {
                picturechangeToken.SelectedOperation = pictureOperation.Value;
            }

            return imageChangeOperationToken;
        }

        private TokenNode GetLanguageOperationTokenNode(XPathNavigator operationNavigator,
            ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode setLanguageOperatorToken = TokenFactory.Create(TokenTypes.LanguageChangeOperator,
                tokenCreateInformation);
            // The factory's children are cleared so the constant added below is the node's only
            // child.
            setLanguageOperatorToken.ClearChildren();

            int parsedNumber;
            var stringValue = operationNavigator.GetStringValueFromProperty("Value");
            // The value's type is guessed from the text itself. "3" parses as an int and becomes a
            // dint constant, while "en" or an empty string becomes a string constant. The original
            // text is stored in both cases.
            var integerType = int.TryParse(stringValue, out parsedNumber) ? "dint" : "string";
            var constantToken = ValueTokenHelper.CreateConstantToken(integerType, new ValueTokenHelper.BindingValues() { Object = stringValue }, tokenCreateInformation);

            setLanguageOperatorToken.AddChild(constantToken);

            return setLanguageOperatorToken;
        }

        private PictureDisplayOperations? GetPictureDisplayOperations(int operation)
        {
            switch (operation)
            {
                case 1:
                    return PictureDisplayOperations.Image;
                case 2:
                    return PictureDisplayOperations.Animation;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A fresh WordOperation handles the whole navigator, so field, value and interlock are
        /// read again by it.
        /// </summary>
        private TokenNode GetValueChangeTokenNode(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            return new WordOperation().Migrate(operationNavigator, tokenCreateInformation, out conditionalToken);
        }
    }
}
