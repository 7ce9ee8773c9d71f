using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
	/// <summary>
	/// Provides services to access all defined compound objects.
	/// </summary>
	public interface ICompoundAccessService
	{
		/// <summary>
		/// Gets the list of gif types
		/// </summary>
		IList<string> CompoundObjectTypes { get; }

		/// <summary>
		/// Gets the value data
		/// </summary>
		/// <param name="type">gif type</param>
		/// <returns>data</returns>
		IDictionary<string, object> GetCompoundObjectData(string type);
	}
}
