/*
 * Converts a legacy recipe operation into a recipe operator token. Migrate migrates the interlock,
 * maps the Operation property to a RecipeOperations value and, for Export and Import only, maps
 * the Contents property to a RecipeContents value. Both mappings are case-insensitive and throw on
 * a null or empty string. Unrecognised text falls back to a default instead of throwing.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class RecipeOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var tokenNode = TokenFactory.Create(TokenTypes.RecipeOperator, tokenCreateInformation);
            var recipeOperatorToken = (RecipeOperatorToken)tokenNode.Token;

            // The operation is mapped first because it decides whether Contents is read at all.
            recipeOperatorToken.SelectedOperation = this.GetRecipeOperations(operationNavigator.GetStringValueFromProperty("Operation"));

            // For every other operation Contents is never read, so an empty Contents only throws
            // for Export or Import.
            if (recipeOperatorToken.SelectedOperation == RecipeOperations.Export || recipeOperatorToken.SelectedOperation == RecipeOperations.Import)
            {
                recipeOperatorToken.SelectedContent = this.GetRecipeContents(operationNavigator.GetStringValueFromProperty("Contents"));
            }

            return tokenNode;
        }
        
        /// <summary>
        /// Any unmatched value, including "item" itself, returns Item. For example, "Group" gives
        /// Group and "anything" gives Item.
        /// </summary>
        private RecipeContents GetRecipeContents(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                throw new ArgumentNullException("content");
            }

            switch (content.ToLower())
            {
                case "family":
                    return RecipeContents.Family;
                case "group":
                    return RecipeContents.Group;
                case "recipe":
                    return RecipeContents.Recipe;
                default:
                    return RecipeContents.Item;
            }
        }

        private RecipeOperations GetRecipeOperations(string operation)
        {
            if (string.IsNullOrEmpty(operation))
            {
                throw new ArgumentNullException("operation");
            }

            // Lowercasing first lets "Save" or "SAVE" match the "save" label.
            switch (operation.ToLower())
            {
                case "delete":
                    return RecipeOperations.Delete;
                case "save":
                    return RecipeOperations.Save;
                case "load":
                    return RecipeOperations.Load;
                case "send":
                    return RecipeOperations.Send;
                case "snapshot":
                    return RecipeOperations.Snapshot;
                case "compare":
                    return RecipeOperations.Compare;
                case "export":
                    return RecipeOperations.Export;
                case "import":
                    return RecipeOperations.Import;
                // An unknown operation string gives None rather than an error, so a token is still
                // returned.
                default:
                    return RecipeOperations.None;
            }
        }
    }
}
