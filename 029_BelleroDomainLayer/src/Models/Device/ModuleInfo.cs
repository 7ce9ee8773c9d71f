using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Bellero.DomainLayer.Models.Device
{
    /// <summary>
    /// Contains meta information about the module and its kind.
    /// </summary>
    public class ModuleInfo
    {
        /// <summary>
        /// Path to the Driver tag of a module.
        /// </summary>
        public string DriverAbsolutePath { get; set; }

        /// <summary>
        /// The kind of a module.
        /// </summary>
        public string Kind { get; set; }

        private Dictionary<string, string> dependencyList;

        /// <summary>
        /// Gets the list of dependencies of the module. 
        /// </summary>
        public Dictionary<string, string> DependencyList
        {
            get { return dependencyList; }
        }

        /// <summary>
        /// Sets the list of dependencies of the module. 
        /// </summary>
        /// <param name="list">The list to set</param>
        public void SetDependencyList(Dictionary<string, string> list)
        {
            dependencyList = list;
        }

        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        public string Name
        {
            // Only the last segment of DriverAbsolutePath. It is null when that path is null, and
            // empty when the path ends with a separator.
            get
            {
                string name = Path.GetFileName(DriverAbsolutePath);
                return name;
            }
        }


    }
}
