namespace Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport
{
	#region IUserFileContent

	/// <summary>
	/// Service interface for User file content
	/// </summary>
	public interface IRuntimeFileContent
	{
		#region Methods

		/// <summary>
		/// Header object which has the basic properites like signature, Hash etc.
		/// </summary>
		IHeader Header { get; set; }

		/// <summary>
		/// byte array of actual value
		/// </summary>
		byte[] Data { get; set; }

		/// <summary>
		/// Result whether it has Data/header
		/// </summary>
		 bool IsError { get; set; }
		#endregion
	}
	#endregion

}
