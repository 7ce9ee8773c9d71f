/*
 * Formats text in a single call by configuring a new TextDecorator with the given display and
 * digit options and returning its decorated result, keeping no state between calls.
 */
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.GalbeNor.Defines.Drawing;
using BRASANO.GalbeNor.Interfaces.Models;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
	internal static class TextDecoratorHelper
	{
		static public string Decorator(string text, bool displayZero, bool enableZeroSuppress, NumericDisplayFormat format, int integerDigits, bool displayTextAsAsterisk, bool digitGrouping)
		{
			var decorator = new TextDecorator();
			decorator.SetParam(displayZero, enableZeroSuppress, format, integerDigits, displayTextAsAsterisk, digitGrouping);
			return decorator.Decorator(text);
		}
	}
}
