namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// What a binding source's "Expression" entry holds when it is no object id.
    /// </summary>
    internal enum ExpressionType
    {
        /// <summary>
        /// -1: the operation log group is found by its name (see OperationLogBindingSource).
        /// </summary>
        FEEDBACK = -1
    }
}
