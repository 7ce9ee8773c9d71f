namespace Bellero.DomainLayer
{
    /// <summary>
    /// Names of the project cache's files that the compatibility migrators read.
    /// </summary>
    internal static class DomainConstants
    {
        internal static class Misc
        {
            /// <summary>The variables' bindings, as the variable service saves them.</summary>
            public const string VariableBindingDatFileName = "Variable.binding.dat";
        }
    }
}
