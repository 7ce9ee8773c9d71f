using Domain.Core.TextScripting;

namespace Domain.Core.ProjectManagement
{
    /// <summary>The script settings of the project ("Scripts.ScriptMode", "Scripts.FontSize", ... of <see cref="ProjectSettings"/>).</summary>
    public class ProjectScriptSettings
    {
        public ScriptMode ScriptMode { get; set; }

        /// <summary>Whether the script editor formats the code as it is typed.</summary>
        public bool AutoFormat { get; set; }

        public int FontSize { get; set; }

        /// <summary>The name of the script editor's color theme.</summary>
        public string ColorTheme { get; set; }
    }
}
