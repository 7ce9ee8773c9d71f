namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Contains values for brush names.
    /// </summary>
    public static class BrushNames
    {
        /// <summary>
        /// Property values for linear gradients.
        /// </summary>
        public const string LinearGradientBrush = "LinearGradient";

        /// <summary>
        /// Property values for no brush, basically transparent.
        /// </summary>
        public const string NoBrush = "NoColor";

        /// <summary>
        /// Property values for pattern brush. Pattern brush does not exist but pattern brush is referenced in
        /// <see cref="LinearGradientBrush"/>,
        /// <see cref="SolidBrush"/>.
        /// </summary>
        public const string PatternBrush = "PatternBrush";

        /// <summary>
        /// Property values for radial gradients.
        /// </summary>
        public const string RadialGradientBrush = "RadialGradient";

        /// <summary>
        /// Property values for soild types.
        /// </summary>
        public const string SolidBrush = "SolidColor";
    }
}
