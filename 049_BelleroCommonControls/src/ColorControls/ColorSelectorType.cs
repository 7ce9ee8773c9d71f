namespace Bellero.CommonControls.ColorControls
{
	/// <summary>
	/// ID picks a colour by index, RGB by value, IndirectColor takes another colour, ColorSet one of the project's colour set.
	/// </summary>
	public enum ColorSelectorType
	{
		ID,
		RGB,
		IndirectColor,
		ColorSet
	}
}
