namespace Bellero.Modules.CrossReference
{
	/// <summary>
	/// Control types.
	/// </summary>
	public enum ControlType
	{
		/// <summary>RadioButton</summary>
		RadioButton,
		/// <summary>RadioButtonWithText</summary>
		RadioButtonWithText,
		/// <summary>RadioButtonWithNumeric</summary>
		RadioButtonWithNumeric,
		/// <summary>CheckBox</summary>
		CheckBox,
		/// <summary>None</summary>
		None,
		/// <summary>SecurityLevel</summary>
		SecurityLevel,
		/// <summary>NonSecurityLevel</summary>
		NonSecurityLevel,
	}
}
