/*
 * Converts a legacy web-browser operation into a web-browser operator token. Migrate migrates the
 * interlock and maps the numeric Operation property to a browser action. It then stores the object
 * name extracted from Target.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class WebBrowserOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var result = TokenFactory.Create(TokenTypes.WebBrowser, tokenCreateInformation);
            var webBrowserToken = (WebBrowserOperatorToken)result.Token;

            // The operation is read as an integer, not text, and then mapped by
            // GetWebBrowserOperationType.
            webBrowserToken.SelectedOperation = this.GetWebBrowserOperationType(operationNavigator.GetIntValueFromProperty("Operation"));
            webBrowserToken.SelectedObjectName = Utility.ExtractGraphicalObjectName(operationNavigator.GetStringValueFromProperty("Target"));



            return result;
        }

        /// <summary>
        /// 0 is Back, 1 is Forward and 2 is Refresh. Every other value, for example 3 or -1,
        /// becomes StopLoading.
        /// </summary>
        private WebBrowserOperationType GetWebBrowserOperationType(int operation)
        {
            switch (operation)
            {
                case 0:
                    return WebBrowserOperationType.Back;
                case 1:
                    return WebBrowserOperationType.Forward;
                case 2:
                    return WebBrowserOperationType.Refresh;
                default:
                    return WebBrowserOperationType.StopLoading;
            }
        }
    }
}
