/*
 * Keeps one process-wide log file open through static fields, so every caller writes to the same
 * file. Assigning LogFileName opens that file, replacing any earlier content, and writes the
 * current time as a header. Until then, and after a failed open or a null or empty name, every
 * logging method does nothing. All writes go through DoLog, which takes the same lock that
 * reopening takes, so written lines and file switches do not interleave.
 */
using System;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace JaldeMex.SymbolSharing.Logging
{
    public class LogHelper
    {
        /// <summary>
        /// Null means logging is off; each public and internal logging method checks it before
        /// writing.
        /// </summary>
        static StreamWriter _LogFile = null;
        static string _LogFileName = string.Empty;
        /// <summary>
        /// Guards both writing to _LogFile and replacing it.
        /// </summary>
        static object _ALock = new object();

        #region Public Method

        public static void Info(String Message)
        {
            if (_LogFile != null) DoLog(">" + Message);
        }

        /// <summary>
        /// The null check on Ex runs before the open-log check, so a null Ex throws even when no
        /// log file is set.
        /// </summary>
        public static void Info(String Message, Exception Ex)
        {
            if (Ex == null) throw new ArgumentNullException("Ex");

            if (_LogFile != null)
            {
                DoLog(">" + Message);
                DoLog(" -->" + Ex.Message);
                DoLog(" ");
            }
        }

        public static void Error(String Message)
        {
            if (_LogFile != null) DoLog("Error :" + Message);
        }

        public static void Error(String Message, Exception Ex)
        {
            if (Ex == null) throw new ArgumentNullException("Ex");

            if (_LogFile != null)
            {
                DoLog("Error :" + Message);
                DoLog(" -->" + Ex.Message);
                DoLog(" ");
            }
        }
        #endregion

        #region Internal Method
        internal static string LogFileName
        {
            get { return _LogFileName; }
            set
            {
                // Reassigning the current name does nothing only while the file still exists; if
                // the file was deleted, the writer is closed and the file is recreated.
                if ((_LogFileName == value) && (File.Exists(value))) return;
                try
                {
                    lock (_ALock) // Lock critical section of code
                    {
                        if (_LogFile != null)
                        {
                            _LogFile.Close();
                            _LogFile = null;
                            _LogFileName = string.Empty;
                        }

                        // A null value leaves the name empty after the close above, so the block
                        // below is skipped and logging stays off.
                        if (value != null) _LogFileName = value;
                        if (_LogFileName != string.Empty)
                        {
                            // This StreamWriter constructor overwrites an existing file rather
                            // than appending to it.
                            _LogFile = new StreamWriter(_LogFileName);
                            _LogFile.AutoFlush = true;
                            _LogFile.WriteLine(DateTime.Now.ToString());
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while opening, such as an invalid path, leaves logging disabled
                    // instead of reaching the caller.
                    if (_LogFile != null) _LogFile.Close();
                    _LogFile = null;
                    _LogFileName = string.Empty;
                }
            }
        }

        internal static void LogListOfAssemblyName(System.Reflection.AssemblyName[] TheList, string WithMessage)
        {
            if (_LogFile != null)
            {
                DoLog("List Of Assembly " + WithMessage + " : ");
                foreach (AssemblyName A in TheList)
                {
                    DoLog("- " + A.Name + " | " + A.FullName);
                }
                DoLog("----------------------------");
            }

        }


        internal static void LogListOfAssembly(System.Reflection.Assembly[] TheList, string WithMessage)
        {
            string InCache = "";

            if (_LogFile != null)
            {
                DoLog("List Of Assembly " + WithMessage + " : ");
                foreach (Assembly A in TheList)
                {
                    AssemblyName name = A.GetName();
                    // Reset for each assembly so the marker of one cached assembly is not carried
                    // onto the next.
                    InCache = "";
                    if (A.GlobalAssemblyCache == true)
                    {
                        InCache = "-Loaded from Assembly Cache-";
                    }
                    DoLog("- " + name.Name + InCache + " | " + A.FullName);
                }
                DoLog("----------------------------");
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Write errors are swallowed so logging never throws into the caller.
        /// </summary>
        static void DoLog(string Message)
        {
            try
            {
                lock (_ALock) // Lock critical section of code
                {
                    _LogFile.WriteLine(Message);
                    _LogFile.Flush();
                }
            }
            catch (Exception) {}
        }
        #endregion         
    }
}
