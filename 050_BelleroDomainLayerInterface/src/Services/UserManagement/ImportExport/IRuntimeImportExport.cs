using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport
{
	#region IUserImportExport

	/// <summary>
	/// Service interface for User Import and Export
	/// </summary>
	public interface IRuntimeImportExport
	{
		/// <summary>
		/// Export the user information into file.
		/// </summary>
		/// <param name="key">Password to encrypt the user information.</param>
		/// <param name="dbData">Actual User Information</param>
		/// <param name="header">header of the User information</param>
		/// <returns>Encrypted User information.</returns>
		byte[] Export(string key, byte[] dbData, IHeader header);

		/// <summary>
		/// Imports the user information from the file.
		/// </summary>
		/// <param name="bytes">File content of User</param>
		/// <param name="key">Password to decrypt the user information.</param>
		/// <returns>Elements of Decrypted user information.</returns>
		Tuple<Dictionary<IUserGroup, List<IUser>>, bool, bool> Import(byte[] bytes, string key);

		/// <summary>
		/// Results whether the file is valid or not by validating header.
		/// </summary>
		/// <param name="key">Password to decrypt data.</param>
		/// <param name="dbData">file content of User</param>
		/// <returns>Result whether the file is valid or not.</returns>
		EncryptionErrorType IsValid(string key, byte[] dbData);

		/// <summary>
		/// A folder to which the exported file is saved.
		/// </summary>
		string CachePath { get; set; }
	}
	#endregion

}
