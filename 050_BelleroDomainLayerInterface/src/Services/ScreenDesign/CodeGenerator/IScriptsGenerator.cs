using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    /// Defines members for script generator
    /// </summary>
    public interface IScriptsGenerator
    {
        /// <summary>
        /// Clears the script statements
        /// </summary>
        void ClearRegisteredScript();

        /// <summary>
        /// Registers the delay gesture script
        /// </summary>
        /// <param name="data">key value pairs</param>
        /// <returns>Returns the script name followed by trigger type</returns>
        string RegisterDelayGestureScript(IDictionary<string, object> data);

        /// <summary>
        /// Registers the script
        /// </summary>
        /// <param name="data">key value pairs</param>
        /// <returns>Returns the script name</returns>
        string RegisterScript(IDictionary<string, object> data);
    }
}
