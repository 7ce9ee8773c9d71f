/*
 * Names brush kinds as combinable flag values.
 */
using System;

namespace Bellero.CommonControls.Defines
{
	[Flags]
	public enum BrushType
	{
		None =  1,
		Simple = 2,
		LinearGradient = 4,
		RadialGradient = 8,
		Pattern = 15
	}
}
