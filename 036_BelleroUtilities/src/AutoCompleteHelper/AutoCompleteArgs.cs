namespace Bellero.Utilities.AutoCompleteHelper
{
    /// <summary>
    /// The text that an auto-complete box hands to its value update command. The handler may
    /// change the text, or revert the edit by setting IsReverted and the OldValue to show again.
    /// </summary>
    public class AutoCompleteArgs
    {
        public string Text { get; set; }

        public bool IsReverted { get; set; }

        public string OldValue { get; set; }
    }
}
