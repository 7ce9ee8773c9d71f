/*
 * Converts a legacy blink operation into a color-blink operator token node. Migrate first migrates
 * any interlock into the out conditional token, then creates the token through the factory. It
 * fills both blink colors from the Value1 and Value2 properties and the speed from Periodic, then
 * swaps in a graphical child node when the helper builds one.
 */
using Bellero.CommonControls;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Linq;
using System.Windows.Media;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class BlinkOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var result = TokenFactory.Create(TokenTypes.ColorBlinkOperator, tokenCreateInformation);
            var blinkToken = (BlinkOperatorToken)result.Token;

            // Both colors are required, because a null or empty Value1 or Value2 makes
            // GetColorElementFromString throw before any token is returned.
            blinkToken.SelectedBlink1Color = this.GetColorElementFromString(operationNavigator.GetStringValueFromProperty("Value1"));
            blinkToken.SelectedBlink2Color = this.GetColorElementFromString(operationNavigator.GetStringValueFromProperty("Value2"));
                        
            blinkToken.SelectedBlinkSpeed = this.GetBlinkSpeed(operationNavigator.GetIntValueFromProperty("Periodic"));

            TokenNode outGoingToken = ValueTokenHelper.CreateBlinkGraphicalTokenNode(operationNavigator, tokenCreateInformation);

            // The factory's first child is replaced only when the helper returned a node and a
            // first child exists. ElementAtOrDefault keeps an empty Children list from throwing,
            // and in either missing case the factory's own child stays.
            if (outGoingToken != null && result.Children.ElementAtOrDefault(0) != null)
            {
                result.Children[0] = outGoingToken;
            }

            return result;
        }

        /// <summary>
        /// Maps the legacy period to a speed: 100 is High, 200 HighMedium, 800 MediumLow, 1600
        /// Low; any other value, including 400, falls back to Medium.
        /// </summary>
        private BlinkSpeed GetBlinkSpeed(int periodic)
        {
            switch (periodic)
            {
                case 100:
                    return BlinkSpeed.High;
                case 200:
                    return BlinkSpeed.HighMedium;
                case 800:
                    return BlinkSpeed.MediumLow;
                case 1600:
                    return BlinkSpeed.Low;
                default:
                    return BlinkSpeed.Medium;

            }
        }
        
        /// <summary>
        /// Parses the string with the WPF ColorConverter after rejecting empty input. A non-null
        /// result is unboxed to Color and wrapped, and a null result yields null.
        /// </summary>
        private ColorElement GetColorElementFromString(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                throw new ArgumentNullException("hexString");
            }
            var color = ColorConverter.ConvertFromString(hexString);

            if (color == null)
            {
                return null;
            }

            return new ColorElement((Color)color);
        }
    }
}
