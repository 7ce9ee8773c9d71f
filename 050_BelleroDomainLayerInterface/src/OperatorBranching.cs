namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The positions of an operator block's operands among the children of its token node.
    /// </summary>
    public enum OperatorBranching
    {
        Left = 0,
        Right = 1
    }
}
