namespace Bellero.DomainLayer
{
    /// <summary>
    /// Names of screen objects' properties and of a screen's object tree in its saved data.
    /// </summary>
    internal static class XAMLWidgetPropertyConstants
    {
        public const string AlarmMode = "AlarmMode";

        /// <summary>The key of a screen's object tree, as Screen saves it.</summary>
        public const string GraphicalObjects = "GraphicalObjects";

        public const string Sort = "Sort";
        public const string Width = "Width";
    }
}
