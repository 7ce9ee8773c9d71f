/*
 * Lets internal code rename a variable folder without running name validation.
 */
namespace Bellero.DomainLayer.Interfaces.Variable
{
    using Bellero.DomainLayer.Interface.Models.Variable;

    internal interface IVariableFolderInternal : IVariableFolder
    {
        void SetNameSkipValidation(string name);
    }
}
