namespace Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport
{
	
	#region IUserCodecService

	/// <summary>
	/// Encrption Service interface for user encryption and decryption
	/// </summary>
	public interface IRuntimeCodecService
	{
		#region Methods

		/// <summary>
		/// Encrypting user data along with given header.
		/// </summary>
		/// <param name="allData">User data and header</param>
		/// <param name="key">Password</param>
		/// <returns>Encrypted byte array</returns>
		byte[] Encrypt(byte[] allData, string key);

		/// <summary>
		/// Decrypting User data along with header
		/// </summary>
		/// <param name="data">raw file data</param>
		/// <param name="key">Password</param>
		/// <returns>decrypted result byte array.</returns>
		byte[] Decrypt(byte[] data, string key);
		
		/// <summary>
		/// Validating hash using data and password
		/// </summary>
		/// <param name="data">User data</param>
		/// <param name="key">Password</param>
		/// <returns>Result whether the hash is same as the argument data or not.</returns>
		bool IsValidHash(byte[] data, string key);

		#endregion

	}
	#endregion

}
