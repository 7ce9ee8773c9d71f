namespace Domain.Core.TextScripting
{
    /// <summary>How the project's scripts are written: as text, or as Blockly blocks.</summary>
    public enum ScriptMode
    {
        Text,
        Blockly
    }
}
