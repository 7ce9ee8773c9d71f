namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    /// Which code generator <c>CodeGeneratorFactory</c> creates: the older
    /// <c>CodeGenerator</c> or the table-based <c>NewCodeGenerator</c>.
    /// </summary>
    internal enum GenerateMode
    {
        Legacy,
        New
    }
}
