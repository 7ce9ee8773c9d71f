namespace Domain.Core.BindingSystem
{
    /// <summary>The fixed parts of binding texts.</summary>
    public static class BindingConstants
    {
        /// <summary>What a binding to a local variable of a screen starts with: "$Local.Count" binds the local variable Count.</summary>
        public const string LocalVariableKey = "$Local.";
    }
}
