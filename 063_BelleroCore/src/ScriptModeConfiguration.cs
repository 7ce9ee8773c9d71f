namespace Bellero.Core
{
    /// <summary>Whether the open project's scripts are written as text (and not as blocks); set when the project's script mode is read or changed.</summary>
    public static class ScriptModeConfiguration
    {
        public static bool IsTextScriptMode { get; set; }
    }
}
