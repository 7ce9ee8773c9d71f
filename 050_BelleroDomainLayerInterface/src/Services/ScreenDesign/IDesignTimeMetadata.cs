using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines design time metadata extract methods
    /// </summary>
    public interface IDesignTimeMetadata
	{
        /// <summary>
        /// Updates the design time metadata using the specified script instance
        /// </summary>
        /// <param name="scriptInfo">the screen data</param>
        /// <param name="props">object properties with type</param>
        /// <param name="type">current type</param>
        void Update(IScriptAccessInfo scriptInfo, IEnumerable<IProperty> props, string type);
	}
}
