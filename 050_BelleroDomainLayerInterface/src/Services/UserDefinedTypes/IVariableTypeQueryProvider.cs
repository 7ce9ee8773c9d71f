namespace Bellero.DomainLayer.Interface.Services.UserDefinedTypes
{
    /// <summary>
    /// The query provider of the variable type service (its loose metadata); the service serves itself.
    /// </summary>
    public interface IVariableTypeQueryProvider
    {
    }
}
