/*
 * Detects whether another running copy of the current program exists, so a caller can react to a
 * second launch. Candidates are found by process name, then compared by id and full executable
 * path.
 */
using Bellero.Logging.Services;
using System;
using System.Diagnostics;

namespace Bellero.Infrastructure
{
    /// <summary>
    /// Wrapper for process
    /// </summary>
    public class ProcessWrapper : IProcessWrapper
    {
        /// <summary>
        /// Check whether process has one more instance
        /// </summary>
        /// <returns>True or False</returns>
        public bool HasOneMoreInstance()
        {
            Process currenctProcess = Process.GetCurrentProcess();
            bool result = false;

            // The returned array includes the current process itself, so a length of one means no
            // other copy is running.
            Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);

            if (processes.Length > 1)
            {
                try
                {
                    foreach (Process p in processes)
                    {
                        if (!p.HasExited)
                        {
                            //check ID
                            if (!p.Id.Equals(currenctProcess.Id))
                            {
                                // The path comparison ignores case, so a process started from the
                                // same file matches. A same-named program from a different folder
                                // does not match.
                                if (string.Equals(p.MainModule.FileName, currenctProcess.MainModule.FileName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    LogService.LogError(LogService.GetExceptionMessage(exception));
                    // If inspecting any process throws, the exception is logged and the method
                    // reports that another instance exists.
                    result = true;
                }

            }

            return result;
        }
    }
}
