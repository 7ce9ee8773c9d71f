namespace Domain.Core.Scripting
{
    /// <summary>
    /// What the text script editor keeps with a section of the script: the section's text, and whether that text
    /// has an error (a section with an error keeps its text as written, without blocks).
    /// </summary>
    public class ScriptExtraInfo
    {
        public bool HasError { get; set; }

        public string TextScript { get; set; }
    }
}
