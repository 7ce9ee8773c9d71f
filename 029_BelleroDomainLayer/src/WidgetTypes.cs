namespace Bellero.DomainLayer
{
    /// <summary>
    /// The types of screen objects as a screen's data names them.
    /// </summary>
    internal static class WidgetTypes
    {
        public const string AlarmSummary = "AlarmSummary";
    }
}
