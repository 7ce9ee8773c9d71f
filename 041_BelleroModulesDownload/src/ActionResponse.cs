namespace Bellero.Modules.Download
{
	/// <summary>
	/// Response represents a resource as a key and a value
	/// </summary>
	public class ActionResponse
	{
		#region Properties

		/// <summary>
		/// This field represents the key for a resource
		/// </summary>
		public string Key
		{
			// Both properties are plain auto-properties with no validation, so either may be null
			// or empty.
			get;
			set;
		}

		/// <summary>
		/// This field represents the value for a resource
		/// </summary>
		public string Value
		{
			get;
			set;
		}

		#endregion
	}
}
