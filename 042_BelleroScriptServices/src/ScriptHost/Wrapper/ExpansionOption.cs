/*
 * Says which folder to expand, where to write the output, and which file names to load or folders
 * to skip.
 */
namespace Bellero.ScriptServices.ScriptHost.Wrapper
{
    public class ExpansionOption
    {
        public string[] IgnoreFolderList { get; set; }

        public string InputPath { get; set; }

        public string[] LoadList { get; set; }

        public string OutputPath { get; set; }
    }
}
