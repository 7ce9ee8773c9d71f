namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// The type names of properties, as the property definitions write them and
    /// <see cref="PropertyFactory"/> builds them.
    /// </summary>
    public static class PropertyTypes
    {
        public const string Struct = "Struct";
        public const string Brush = "Brush";
        public const string Color = "Color";
    }
}
