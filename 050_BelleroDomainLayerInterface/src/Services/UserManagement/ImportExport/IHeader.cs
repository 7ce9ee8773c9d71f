namespace Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport
{
	#region IHeader

	/// <summary>
	/// Interface for Header of the User Export file.
	/// </summary>
	public interface IHeader
	{
		#region Properties

		/// <summary>
		/// Header signature
		/// </summary>
		uint Signature { get; set; }

		/// <summary>
		/// Byte array of Hash Code
		/// </summary>
		byte[] Hash { get; set; }

		/// <summary>
		/// Level from which the export should take place.
		/// </summary>
		uint DownloadLevel { get; set; }
		
		/// <summary>
		/// Minimum password length.
		/// </summary>
		ushort PasswordMinLength { get; set; }

		/// <summary>
		/// Flag enables whether to check for complex password or not.
		/// </summary>
		ushort IsComplexPassword { get; set; }

		/// <summary>
		/// Flag enables whether to check for password management or not.
		/// </summary>
		byte EnablePasswordManagement { get; set; }

		/// <summary>
		/// Flag enables whether to check for password strength or not.
		/// </summary>
		byte EnablePasswordStrength { get; set; }

		#endregion

	}
	#endregion

}
