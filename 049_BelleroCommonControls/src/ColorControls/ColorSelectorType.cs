namespace Bellero.CommonControls.ColorControls
{
	/// <summary>
	/// ID picks a colour by index, RGB by value.
	/// </summary>
	public enum ColorSelectorType
	{
		ID,
		RGB
	}
}
