using System;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using static Bellero.LanreLix.Classes.V30.Utility;
using Bellero.DomainLayer.Helpers.ScreenDesign;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    /// <summary>
    /// Panel Change and Navigation Change
    /// </summary>
    internal class PanelOperation : BaseOperation, IMigrateOperation
    {
        #region Implementation of IMigrateOperation
        /// <summary>
        /// Panel change and navigation change both produce a PanelConfigChangeOperator; they differ
        /// in how the old id is mapped.
        /// </summary>
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            switch (operationNavigator.GetStringValueFromProperty("Operation").ToLower())
            {
                case "panelchange":
                    return GetPanleChangeTokenNode(operationNavigator, tokenCreateInformation);

                case "navigationchange":
                    return GetNavigationChangeTokenNode(operationNavigator, tokenCreateInformation);

                default:
                    throw new InvalidOperationException("Invalid operation type");
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Creates the constan token node.
        /// </summary>
        /// <param name="panelId">The panel id.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <returns>Token Node.</returns>
        private TokenNode CreateConstanTokenNode(string panelId, ITokenCreateInformation tokenCreateInformation)
        {
            // A null id, which happens when no mapping was found, becomes the constant -1.
            return ValueTokenHelper.CreateConstantToken("int", new ValueTokenHelper.BindingValues { Object = panelId ?? "-1" }, tokenCreateInformation);
        }

        /// <summary>
        /// Creates the value token.
        /// </summary>
        /// <param name="operationNavigator">The operation navigator.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <param name="isNavigation">if set to <c>true</c> [is Navigation].</param>
        /// <returns>Token Node.</returns>
        private TokenNode CreateValueToken(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, bool isNavigation)
        {
            // Value Variable
            if (operationNavigator.SelectNode("{PanelID}").InnerXml.Contains("<Binding>"))
            {
                // With a bound variable, the Object/Field pair of the property binding becomes a
                // variable token instead of a constant id.
                var value = operationNavigator.SelectNode("{PanelID}/Binding/{Source}/PropertyBinding/{Object}").Value;
                var field = operationNavigator.SelectNode("{PanelID}/Binding/{Source}/PropertyBinding/{Field}").Value;
                return ValueTokenHelper.CreateVariableValueToken(new ValueTokenHelper.BindingValues { Object = value, Field = field }, tokenCreateInformation);
            }

            // The id stays -1 when the old id is zero or negative.
            var defaultPanelId = "-1";

            // ID
            var oldPanelId = operationNavigator.GetIntValueFromProperty("PanelID");

            if (oldPanelId > 0)
            {
                var panelIdMapping = GetPanelMapping(oldPanelId, tokenCreateInformation, isNavigation);
                // When no mapping is found, the id is null here and becomes -1 in
                // CreateConstanTokenNode.
                defaultPanelId = panelIdMapping?.NewPanelId.ToString();
            }

            return CreateConstanTokenNode(defaultPanelId, tokenCreateInformation);
        }

        /// <summary>
        /// Gets the navigation change token node.
        /// </summary>
        /// <param name="operationNavigator">The operation navigator.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <returns>Token Node.</returns>
        private TokenNode GetNavigationChangeTokenNode(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            // Create a token node for panel change
            var panelChangeTokenNode = TokenFactory.Create(TokenTypes.ScreenChangeOperator, tokenCreateInformation);

            // Create a token node for number value
            var changeTokenNode = CreateValueToken(operationNavigator, tokenCreateInformation, true);

            if (changeTokenNode != null && panelChangeTokenNode.Children.ElementAtOrDefault(0) != null)
            {
                panelChangeTokenNode.Children[0] = changeTokenNode;
            }

            return panelChangeTokenNode;
        }

        /// <summary>
        /// Gets the panel id mapping for an old panel or navigation id.
        /// </summary>
        /// <param name="oldPanelId">The old panel id.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <param name="isNavigation">if set to <c>true</c> the id is a navigation id.</param>
        /// <returns>The panel id mapping, or null.</returns>
        private static PanelIdMapping GetPanelMapping(int oldPanelId, ITokenCreateInformation tokenCreateInformation, bool isNavigation)
        {
            // The folder of the current screen in its tree model is used to choose between panels
            // that share an old id.
            var screenType = CommonHelper.Parse(tokenCreateInformation.CurrentScreen.Type);
            var panelFolder = TreeModelHelper.GetPanelFolder(Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetTreeModel(screenType) as ITreeModel, tokenCreateInformation.CurrentScreen.Id);
            var folderPath = panelFolder == null ? string.Empty : TreeModelHelper.GetFolderPath(panelFolder);

            var panelIdMappings = ServiceLocator.Resolve<IMigrateServicePanel>().PanelIdMappings;

            if (isNavigation)
            {
                // Navigation ids are matched only on OldNavigationId; the folder path is not
                // considered.
                return panelIdMappings.FirstOrDefault(x => x.OldNavigationId == oldPanelId);
            }

            // Prefer the mapping in the same folder as the current screen.
            return panelIdMappings.FirstOrDefault(x => x.OldPanelId == oldPanelId && x.PanelFolderPath == folderPath)
                   ?? panelIdMappings.FirstOrDefault(x => x.OldPanelId == oldPanelId);
        }

        /// <summary>
        /// Gets the panle change token node.
        /// </summary>
        /// <param name="operationNavigator">The operation navigator.</param>
        /// <param name="tokenCreateInformation">The token create information.</param>
        /// <returns>Token Node.</returns>
        private TokenNode GetPanleChangeTokenNode(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation)
        {
            // Create a token node for panel change
            var panelChangeTokenNode = TokenFactory.Create(TokenTypes.ScreenChangeOperator, tokenCreateInformation);

            // A bound PanelID skips the folder check below and always keeps the panel-change
            // token.
            var isVariableId = operationNavigator.SelectNode("{PanelID}").InnerXml.Contains("<Binding>");
            var currentPanelId = operationNavigator.GetIntValueFromProperty("PanelID");

            // If the current panel id is not a navigation id and not a Variable, then the old panel is content, 
            // then create a Empty Token in new Unity.
            if (!isVariableId)
            {
                // Get old panel mapping with old panel id and current panel file info.
                var panelMapping = GetPanelMapping(currentPanelId, tokenCreateInformation, false);
                // A constant id that maps to a panel in the "Contents" folder produces an Empty
                // token instead of a panel change.
                if (panelMapping != null && panelMapping.PanelFolderPath.Equals("Contents"))
                {
                    panelChangeTokenNode = TokenFactory.Create(TokenTypes.GlobalActionContainer, tokenCreateInformation);
                }
            }

            // Create a token node for number value
            var changeTokenNode = CreateValueToken(operationNavigator, tokenCreateInformation, false);
            
            // If the Empty token has no first child, the value token is built but dropped.
            if (changeTokenNode != null && panelChangeTokenNode.Children.ElementAtOrDefault(0) != null)
            {
                panelChangeTokenNode.Children[0] = changeTokenNode;
            }
            
            return panelChangeTokenNode;
        }

        #endregion
    }
}
