/*
 * Routes log messages to four delegates that the host program can assign. A level whose delegate
 * is null drops its messages silently.
 */
namespace JaldeMex.SesuBrick
{
    public static class Logger
    {
        public delegate void LogMethod(string msg);

        public static LogMethod FatalLogger;
        public static LogMethod ErrorLogger;
        public static LogMethod WarnLogger;
        public static LogMethod InfoLogger;

        /// <summary>
        /// Each level method calls its delegate only when one is assigned, so logging never fails
        /// just because no sink is set.
        /// </summary>
        internal static void Fatal(string msg)
        {
            if ( FatalLogger != null )
            {
                FatalLogger(msg);
            }
        }

        internal static void Error(string msg)
        {
            if (ErrorLogger != null)
            {
                ErrorLogger(msg);
            }
        }

        internal static void Warn(string msg)
        {
            if (WarnLogger != null)
            {
                WarnLogger(msg);
            }
        }

        internal static void Info(string msg)
        {
            if (InfoLogger != null)
            {
                InfoLogger(msg);
            }
        }
    }
}
