namespace Domain.Core.BindingSystem
{
    /// <summary>The fixed parts of binding texts.</summary>
    public static class BindingConstants
    {
        /// <summary>What a binding to a local variable of a screen starts with: "$Local.Count" binds the local variable Count.</summary>
        public const string LocalVariableKey = "$Local.";

        /// <summary>What a binding to a graphic object of a screen starts with: "$GraphicObject.Btn1" binds the object Btn1 (the binding selector's root name).</summary>
        public const string GraphicObjectKey = "$GraphicObject.";
    }
}
