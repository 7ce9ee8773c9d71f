namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    /// <summary>
    /// Keys of the source dictionaries of constant operands.
    /// </summary>
    public static class TokenConstant
    {
        public const string ConstantValue = nameof(ConstantValue);
    }
}
