namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    /// <summary>
    /// Keys of the variable entries that the variables generator registers and writes to the
    /// Variables table, as the expression nodes fill them ("Name", "VarId", "Offset", ...).
    /// </summary>
    internal static class GeneratorConstant
    {
        public const string Name = "Name";
        public const string VarId = "VarId";
        public const string VariableType = "VariableType";
        public const string IsDirect = "IsDirect";
        public const string ObjectName = "ObjectName";
        public const string Object = "Object";
        public const string Offset = "Offset";
    }
}
