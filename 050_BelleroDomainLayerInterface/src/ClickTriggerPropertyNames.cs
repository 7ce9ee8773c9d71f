/*
 * Names the properties a click trigger exposes, as string constants whose values equal their
 * member names. Since the values are plain text, a lookup matches only on exact spelling and case,
 * so the values must stay as written.
 */
namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Contains the name properties available for click trigger.
    /// </summary>
    public static class ClickTriggerPropertyNames
    {
        public const string ClickTrigger = "ClickTrigger";

        public const string Content = "Content";

        public const string Destination = "Destination";

        public const string Enable = "Enable";

        public const string Interlock = "Interlock";

        public const string MomentaryBitDelay = "MomentaryBitDelay";

        public const string MomentaryDelayCheckBox = "MomentaryDelayCheckBox";

        public const string Operation = "Operation";

        public const string OperationType = "OperationType";

        public const string Screen = "Screen";

        public const string Source = "Source";
    }
}
