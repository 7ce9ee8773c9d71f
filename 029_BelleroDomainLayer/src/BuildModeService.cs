using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer
{
    /// <summary>
    ///  Service to find out weather Bellero is running in a Relase or Debugmode.
    /// </summary>
    public class BuildModeService : IBuildModeService
    {
        /// <summary>
        ///  Method to check if Bellero is running with a divergent build.
        /// </summary>
        /// <returns>True if Debug Mode, false otherwise</returns>
        public bool IsDebugMode ( )
        {
            return 
#if DEBUG
                    true;
#else
                    false;
#endif

        }
        
    }

    /// <summary>
    /// Service to find out weather Bellero is running in a Release Mode.
    /// </summary>
    public class ReleaseBuildModeService : IBuildModeService
    {
        /// <summary>
        /// Method to check if Bellero is running in a Release Mode.
        /// This method will always return false only to identify which
        /// build eit is as currently VS Tools for Resx genreation uses 
        /// Release mode build only. Hence this new service to find out Release mode seperately
        /// </summary>
        /// <returns>False</returns>
        public bool IsDebugMode()
        {
            return false;
        }
    }
}
