namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    /// <summary>Interface for operation.</summary>
    public interface IOperation
    {
        /// <summary>Gets the root token.</summary>
        /// <value>The type of the parent and specification.</value>
        TokenNode RootToken { get; }
    }
}
