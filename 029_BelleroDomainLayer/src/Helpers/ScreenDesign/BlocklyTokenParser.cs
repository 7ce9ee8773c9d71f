namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    /// <summary>
    /// Names that the action blocks write as the "Type" of the object they act on.
    /// </summary>
    public static class BlocklyTokenParser
    {
        public static class BlocklyObjectTypeNames
        {
            public const string AlarmSummary = nameof(AlarmSummary);
            public const string BeepOperation = nameof(BeepOperation);
        }
    }
}
