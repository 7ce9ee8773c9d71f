/*
 * Builds an operation result token whose only child is a variable token bound to the Value field
 * of the named variable. Unlike the other migrators here, it takes a variable name instead of XML,
 * builds no interlock and does not implement IMigrateOperation.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class ResultOfOperation : BaseOperation
    {
        //Gets the TokenNode for Operations using resultOf.
        public TokenNode Migrate(string variableName, ITokenCreateInformation tokenCreateInformation)
        {
            var variableNode = ValueTokenHelper.CreateVariableValueToken(new ValueTokenHelper.BindingValues { Object = variableName, Field = "Value" }
            , tokenCreateInformation);
            var resultNode = TokenFactory.Create(TokenTypes.OperationResult, tokenCreateInformation);
            resultNode.ClearChildren();
            resultNode.AddChild(variableNode);
            return resultNode;
        }
    }
}
