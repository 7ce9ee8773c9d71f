namespace Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport
{
	#region IUserFileContentFactory

	/// <summary>
	/// Factory interface for User file content, it is contains Data and header.
	/// </summary>
	public interface IRuntimeFileContentFactory
	{
		/// <summary>
		/// Creates Header object from the byte array.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		IHeader CreateHeader(byte[] data);

		/// <summary>
		/// Creates User file content which has both data and header.
		/// </summary>
		/// <param name="decryptedBytes">Data and header</param>
		/// <returns>File content object</returns>
		IRuntimeFileContent CreateUserData(byte[] decryptedBytes);

		/// <summary>
		/// Creates header bytes from the header
		/// </summary>
		/// <param name="header">Header of User information</param>
		/// <returns>byte array</returns>
		byte[] GetHeaderBytes(IHeader header);
	}
	#endregion

}
