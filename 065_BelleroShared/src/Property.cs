namespace Bellero.Shared
{
    /// <summary>The values a grid row shows for a property that its object does not hold.</summary>
    public static class Property
    {
        public static string String => string.Empty;

        public static bool Boolean => false;
    }
}
