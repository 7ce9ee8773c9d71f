using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA
{
  /// <summary>Operation in RPN.</summary>
  public class Operation : IOperation
  {
    /// <summary>Initializes a new instance of the <see cref="T:Bellero.DomainLayer.Models.ScreenDesign.TOA.Operation" /> class.</summary>
    /// <param name="root">Root of the RPN.</param>
    public Operation(TokenNode root) => this.RootToken = root;

    /// <summary>Gets or sets the root of RPN.</summary>
    public TokenNode RootToken { get; private set; }
  }
}
