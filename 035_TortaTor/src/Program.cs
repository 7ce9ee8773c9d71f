/*
 * Starts the editor: reads an optional project path from the command line, sets up the project
 * manager and main window, then opens that project or starts a new one before running the message
 * loop. Any exception that escapes startup or the loop is shown in a message box. The project
 * manager is closed in every case, so its links are cleared and its settings written back.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace TortaTor
{
    static class Program
    {
        #region private members
        /// <summary>
        /// Set only by ParseCommandLine, and true only when the rebuilt path names an existing
        /// file.
        /// </summary>
        private static bool _NeedToLoadExistingProject = false;
        private static string _InitialProjectFileNameToOpen = String.Empty;
        #endregion
        #region private methods
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Must run before the choice below, which reads the two fields it fills.
                ParseCommandLine();
                // Created before any project call because its constructor creates the editor list,
                // loads settings and hooks link events; the instance itself is not kept.
                ProjectManager aManager = new ProjectManager();
                MainForm aForm = new MainForm();
                if (_NeedToLoadExistingProject)
                {
                    ProjectManager.OpenProject(_InitialProjectFileNameToOpen);
                }
                else
                {
                    ProjectManager.NewProject();
                }
                Application.Run(aForm);
            }
            catch (Exception e)
            {
                MessageBox.Show(null, "Internal Error, Application is halted \r\n" + e.Message, "Symbol Zallanex Editor Error");
            }
            finally
            {
                ProjectManager.Close();
            }
        }
        private static void ParseCommandLine()
        {
            if (!String.IsNullOrEmpty(Environment.CommandLine))
            {
                String[] aCommandLineComponent = Environment.GetCommandLineArgs();
                if (aCommandLineComponent.Length > 1)
                {
                    // Arguments after the executable are joined with single spaces, so a path
                    // split into several arguments is rebuilt, e.g. C:\My and Project.SSEConf
                    // become C:\My Project.SSEConf.
                    for (int i = 1; i < aCommandLineComponent.Length; i++)
                    {
                        if (i > 1)
                        {
                            _InitialProjectFileNameToOpen += " ";
                        }
                        _InitialProjectFileNameToOpen += aCommandLineComponent[i];
                    }
                    _InitialProjectFileNameToOpen = _InitialProjectFileNameToOpen.Trim();
                    // When the text begins with a quote, both the first and the last character are
                    // dropped.
                    if (_InitialProjectFileNameToOpen.StartsWith("\""))
                    {
                        _InitialProjectFileNameToOpen = _InitialProjectFileNameToOpen.Substring(1, _InitialProjectFileNameToOpen.Length - 2);
                    }
                    _NeedToLoadExistingProject = File.Exists(_InitialProjectFileNameToOpen);
                }
            }
        }
        #endregion
    }
}
